// Stand-in for the DevExpress WinForms library (XtraEditors.Controls enums/items and XtraEditors.Repository
// editor settings), written for this project.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder }

    public enum CheckStyles { Standard, Radio }

    /// <summary>One choice of an image combo: the value it stands for, its text and its image index.</summary>
    public class ImageComboBoxItem
    {
        public ImageComboBoxItem(string description, object value, int imageIndex)
        {
            Description = description;
            Value = value;
            ImageIndex = imageIndex;
        }

        internal string Description { get; }
        internal object Value { get; }
        internal int ImageIndex { get; }
    }

    public class ImageComboBoxItemCollection
    {
        internal readonly List<ImageComboBoxItem> List = new List<ImageComboBoxItem>();

        public void AddRange(ImageComboBoxItem[] items)
        {
            List.AddRange(items);
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Settings of an editor.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>Settings of a MemoEdit; ReadOnly is its text box's ReadOnly.</summary>
    public class RepositoryItemMemoEdit : RepositoryItem
    {
        private readonly TextBox m_Owner;

        internal RepositoryItemMemoEdit(TextBox owner)
        {
            m_Owner = owner;
        }

        public bool ReadOnly
        {
            get { return m_Owner.ReadOnly; }
            set { m_Owner.ReadOnly = value; }
        }
    }

    /// <summary>Settings of a CheckEdit; Caption is the editor's Text.</summary>
    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private readonly Control m_Owner;
        private CheckStyles m_CheckStyle = CheckStyles.Standard;
        private int m_RadioGroupIndex = -1;

        internal RepositoryItemCheckEdit(Control owner)
        {
            m_Owner = owner;
        }

        public string Caption
        {
            get { return m_Owner.Text; }
            set { m_Owner.Text = value; }
        }

        public CheckStyles CheckStyle
        {
            get { return m_CheckStyle; }
            set { m_CheckStyle = value; m_Owner.Invalidate(); }
        }

        public int RadioGroupIndex
        {
            get { return m_RadioGroupIndex; }
            set { m_RadioGroupIndex = value; }
        }
    }

    /// <summary>
    /// Shows a cell value as the image (from SmallImages, an ImageList) and the description of the item whose value
    /// equals it; with GlyphAlignment = Center only the image, centred.
    /// </summary>
    public class RepositoryItemImageComboBox : RepositoryItem
    {
        public bool AutoHeight { get; set; } = true;
        public BorderStyles BorderStyle { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }
        public ImageComboBoxItemCollection Items { get; } = new ImageComboBoxItemCollection();
        public object LargeImages { get; set; }
        public object SmallImages { get; set; }

        internal ImageComboBoxItem FindItem(object value)
        {
            foreach (ImageComboBoxItem item in Items.List)
                if (SameValue(item.Value, value))
                    return item;
            return null;
        }

        // Equal, or the same number (an int cell against a long or enum item value, say).
        private static bool SameValue(object a, object b)
        {
            if (Equals(a, b))
                return true;
            if (a == null || b == null || a is System.DBNull || b is System.DBNull || a is string || b is string)
                return false;
            try
            {
                return System.Convert.ToDecimal(a, System.Globalization.CultureInfo.InvariantCulture)
                       == System.Convert.ToDecimal(b, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }

    public class RepositoryItemCollection
    {
        internal readonly List<RepositoryItem> List = new List<RepositoryItem>();

        public void AddRange(RepositoryItem[] items)
        {
            List.AddRange(items);
        }
    }
}
