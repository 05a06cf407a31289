// Stand-in for the list-control library that the three forms import, which is not to be had.
// This file holds the event types, enums, style classes and the object collection that the forms
// name. The style classes are stored only: this stand-in paints plainly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace LidorSystems.IntegralUI
{
    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);
    public delegate void ObjectClickEventHandler(object sender, ObjectClickEventArgs e);
    public delegate void ObjectCancelEventHandler(object sender, ObjectCancelEventArgs e);

    public class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs(object obj) { Object = obj; }
        public object Object { get; }
    }

    public class ObjectClickEventArgs : ObjectEventArgs
    {
        public ObjectClickEventArgs(object obj, MouseButtons button) : base(obj) { Button = button; }
        public MouseButtons Button { get; }
    }

    public class ObjectCancelEventArgs : CancelEventArgs
    {
        public ObjectCancelEventArgs(object obj) { Object = obj; }
        public object Object { get; }
    }

    public enum FadingEffect { Default, Office2007 }
    public enum FadingSpeed { VerySlow, Slow, Normal, Fast, VeryFast }
    public enum CheckMode { Simple, ThreeState }
    public enum DragDropMode { Predefined, Custom }
}

namespace LidorSystems.IntegralUI.Collections
{
    /// <summary>A list of objects. Enumeration walks a snapshot, so the list may change meanwhile.</summary>
    public class ObjectCollection : IEnumerable
    {
        internal readonly List<object> list = new List<object>();

        public int Count { get { return list.Count; } }

        public object this[int index] { get { return list[index]; } }

        public virtual int Add(object value)
        {
            list.Add(value);
            return list.Count - 1;
        }

        public virtual void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        public IEnumerator GetEnumerator()
        {
            return list.ToArray().GetEnumerator();
        }
    }
}

namespace LidorSystems.IntegralUI.Style
{
    public class BackgroundProcessStyle { }
    public class ControlFormatStyle { }
    public class WatermarkImage { }
    public enum VisualStyle { Classic, XP, Vista }
}

namespace LidorSystems.IntegralUI.Controls.Style
{
    public class LabelEditStyle { }
    public class ToolTipStyle { }
}

namespace LidorSystems.IntegralUI.Lists.Style
{
    public class ListItemFormatStyle
    {
        public Padding Padding { get; set; } = new Padding(2, 1, 2, 1);
        public ContentAlignment TextAlign { get; set; } = ContentAlignment.MiddleLeft;
        public TextRenderingHint TextRendering { get; set; } = TextRenderingHint.SystemDefault;
    }

    /// <summary>A column's own alignments, used when its StyleFromParent is false.</summary>
    public class ColumnFormatStyle
    {
        public HorizontalAlignment ContentAlign { get; set; } = HorizontalAlignment.Left;
        public ContentAlignment FooterTextAlign { get; set; } = ContentAlignment.MiddleLeft;
    }

    public class GroupFormatStyle
    {
        private ListViewGroupDrawMode drawMode = ListViewGroupDrawMode.BottomLine;
        // The list that owns the style, repainted when its look changes.
        internal Control Owner;

        public ListViewGroupDrawMode DrawMode
        {
            get { return drawMode; }
            set
            {
                drawMode = value;
                if (Owner != null)
                    Owner.Invalidate(true);
            }
        }
    }
}

namespace LidorSystems.IntegralUI.Lists
{
    public enum ListViewAppearance { SmallIcon, LargeIcon, List, Details }
    public enum ListViewGroupDrawMode { BottomLine, CenterLine, Gradient }
    public enum ListItemHighlightType { None, TextOnly, Partial, Full }
    public enum ColumnContentType { Text, Custom, XmlString }
    public enum ComparerObjectType { SubItem, Tag }
}
