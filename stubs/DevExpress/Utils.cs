// Stands in for DevExpress.Utils: image collections, appearance and super tool tips.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.Utils
{
    /// <summary>Serializable holder of the images an ImageCollection is loaded with from resources.</summary>
    [Serializable]
    public class ImageCollectionStreamer
    {
        public ImageCollectionStreamer(params Image[] images) { Images = images; }
        public Image[] Images { get; }
    }

    public class ImageCollection : Component, ISupportInitialize
    {
        public ImageCollection(IContainer container) { if (container != null) container.Add(this); }

        public List<Image> Images { get; } = new List<Image>();

        public ImageCollectionStreamer ImageStream
        {
            get { return new ImageCollectionStreamer(Images.ToArray()); }
            set { Images.Clear(); if (value != null && value.Images != null) Images.AddRange(value.Images); }
        }

        public void AddImage(Image image) { Images.Add(image); }
        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>The image at the index of an ImageCollection or ImageList; null when there is none.</summary>
        internal static Image Get(object images, int index)
        {
            ImageCollection c = images as ImageCollection;
            System.Windows.Forms.ImageList l = images as System.Windows.Forms.ImageList;
            if (index < 0) return null;
            if (c != null) return index < c.Images.Count ? c.Images[index] : null;
            return l != null && index < l.Images.Count ? l.Images[index] : null;
        }
    }

    public class AppearanceOptions
    {
        public bool UseForeColor { get; set; }
    }

    public class AppearanceObject
    {
        public Color ForeColor { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
    }

    public class ToolTipItem
    {
        public string Text { get; set; }
    }

    public class ToolTipTitleItem : ToolTipItem { }

    public class SuperToolTip
    {
        public List<ToolTipItem> Items { get; } = new List<ToolTipItem>();

        /// <summary>The items' texts, one a line, as a plain tool tip shows them.</summary>
        public override string ToString() { return string.Join(Environment.NewLine, Items.ConvertAll(i => i.Text).ToArray()); }
    }
}
