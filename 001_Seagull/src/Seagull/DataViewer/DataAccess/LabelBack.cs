using System.Drawing;

namespace Seagull.DataViewer.DataAccess
{
    /////////////////////////////////////////////////////////////
    /// <summary>The back side of a printed label: a Label whose Back flag is set.</summary>
    /////////////////////////////////////////////////////////////
    public class LabelBack
    {
        private readonly Label m_label;

        public LabelBack(Label label)
        {
            m_label = label;
        }

        public Label Label
        {
            get { return m_label; }
        }

        /// <summary>
        /// The back side's image, read and cached as the Label's; null for a label printed on
        /// one side.
        /// </summary>
        public Image Image
        {
            get { return m_label.Back ? m_label.Image : null; }
        }
    }
}
