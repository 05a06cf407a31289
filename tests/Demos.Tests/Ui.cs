using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

// The forms share one X display and the process's working folder: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Demos.Tests
{
    /// <summary>Reaches a form's private parts and acts on its controls as a user's input does.</summary>
    static class Ui
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static T Get<T>(object o, string field)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, Any);
                if (f != null)
                    return (T)f.GetValue(o);
                PropertyInfo p = t.GetProperty(field, Any);
                if (p != null)
                    return (T)p.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, field);
        }

        public static object Call(object o, string method, params object[] args)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Any))
                    if (m.Name == method && m.GetParameters().Length == args.Length)
                        return m.Invoke(o, args);
            throw new MissingMethodException(o.GetType().Name, method);
        }

        /// <summary>Shows the form as Application.Run does, at the screen's top left, and lets Load run.</summary>
        public static T Show<T>(T form) where T : Form
        {
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new Point(0, 0);
            form.Show();
            Pump(300);
            return form;
        }

        public static void Pump(int ms)
        {
            Stopwatch watch = Stopwatch.StartNew();
            do
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            } while (watch.ElapsedMilliseconds < ms);
        }

        /// <summary>Clicks a menu item as a user does.</summary>
        public static void Click(object form, string menuItem)
        {
            Get<MenuItem>(form, menuItem).PerformClick();
            Pump(50);
        }

        public static void Mouse(Control c, string what, Point p, MouseButtons button = MouseButtons.Left, int clicks = 1)
        {
            Call(c, "On" + what, new MouseEventArgs(button, clicks, p.X, p.Y, 0));
        }

        /// <summary>A left click at a point of the control: press and release.</summary>
        public static void LeftClick(Control c, Point p)
        {
            Mouse(c, "MouseDown", p);
            Mouse(c, "MouseUp", p);
            Mouse(c, "Click", p);
        }

        /// <summary>A drag event over a control at a point of it, as the drag-and-drop loop raises it.</summary>
        public static DragEventArgs Drag(Control c, string what, object data, Point p, bool ctrl = false)
        {
            Point s = c.PointToScreen(p);
            DragEventArgs e = new DragEventArgs(data as IDataObject ?? new DataObject(data), ctrl ? 8 : 0, s.X, s.Y,
                DragDropEffects.All, DragDropEffects.None);
            Call(c, "OnDragOver", e);
            if (what == "DragDrop" && e.Effect != DragDropEffects.None)
                Call(c, "OnDragDrop", e);
            return e;
        }

        /// <summary>Runs xdotool (the user's mouse and keyboard) while the forms go on handling their input.</summary>
        public static void Xdo(string args)
        {
            using (Process p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false }))
            {
                while (!p.HasExited)
                    Pump(20);
            }
            Pump(300);
        }

        /// <summary>Right-clicks a point of a control with the real mouse, then Esc; true when the form's column menu popped up.</summary>
        public static bool ColumnMenuOpens(Form form, Control c, Point p)
        {
            int popups = 0;
            EventHandler count = delegate { popups++; };
            ContextMenu menu = Get<ContextMenu>(form, "mnuColumns");
            menu.Popup += count;
            Xdo("mousemove " + Screen(c, p) + " click 3 sleep 0.5 key Escape");
            menu.Popup -= count;
            return popups > 0;
        }

        public static string Screen(Control c, Point p)
        {
            Point s = c.PointToScreen(p);
            return s.X + " " + s.Y;
        }

        /// <summary>Drags with the real mouse from one point of a control to a point of another.</summary>
        /// <remarks>Mono's drag loop passes no key state, so a Ctrl-drag (copy) is raised by the tests instead.</remarks>
        public static void RealDrag(Control from, Point a, Control to, Point b)
        {
            Point s = from.PointToScreen(a), t = to.PointToScreen(b);
            Xdo("mousemove " + s.X + " " + s.Y + " mousedown 1 sleep 0.2 mousemove " + (s.X + 12) + " " + (s.Y + 12)
                + " sleep 0.2 mousemove " + t.X + " " + t.Y + " sleep 0.3 mousemove " + (t.X + 1) + " " + (t.Y + 1) + " sleep 0.3 mouseup 1");
        }
    }

    /// <summary>A folder holding "C:\Program Files" (a relative folder name here), made the working folder.</summary>
    sealed class ProgramFiles : IDisposable
    {
        readonly string root, before = Environment.CurrentDirectory;
        public readonly string Path;

        public ProgramFiles()
        {
            root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "demos-" + Guid.NewGuid().ToString("N"));
            Path = System.IO.Path.Combine(root, @"C:\Program Files");
            Directory.CreateDirectory(Path);
            Environment.CurrentDirectory = root;
        }

        public string Dir(string name)
        {
            return Directory.CreateDirectory(System.IO.Path.Combine(Path, name)).FullName;
        }

        /// <summary>A file of the given size; large ones are sparse.</summary>
        public void File(string name, long size)
        {
            using (FileStream f = new FileStream(System.IO.Path.Combine(Path, name), FileMode.Create))
                f.SetLength(size);
        }

        /// <summary>A folder that only root may read.</summary>
        public void LockedDir(string name)
        {
            chmod(Dir(name), 0);
        }

        [DllImport("libc")]
        static extern int chmod(string path, int mode);

        public void Dispose()
        {
            Environment.CurrentDirectory = before;
            Directory.Delete(root, true);
        }
    }

    /// <summary>This thread reads files as the user nobody until disposed: root reads every folder, nobody no locked one.</summary>
    sealed class OtherUser : IDisposable
    {
        readonly int before = setfsuid(65534);

        public void Dispose()
        {
            setfsuid(before);
        }

        [DllImport("libc")]
        static extern int setfsuid(int uid);
    }
}
