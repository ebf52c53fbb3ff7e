using System.Drawing;
using System.Windows.Forms;
using Seagull.BtSystem.BtStringResources;

namespace Seagull.BtSystem.UI
{
    /// <summary>The program's message box: the text of a message number, formatted with its arguments.</summary>
    public class SeagullMessage : Form
    {
        public enum MsgNum
        {
            insufficientSecurityToOperateDataViewer,
        }

        private SeagullMessage(string text, Image icon)
        {
            Text = Application.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(12);
            PictureBox picture = new PictureBox();
            picture.Image = icon;
            picture.Size = new Size(32, 32);
            picture.SizeMode = PictureBoxSizeMode.Zoom;
            picture.Location = new Point(12, 12);
            Label label = new Label();
            label.Name = "message";
            label.Text = text;
            // sized to the wrapped text: an auto-sized label with a maximum width stays one line tall under Mono
            label.Size = TextRenderer.MeasureText(text, Font, new Size(400, 0), TextFormatFlags.WordBreak);
            label.Location = new Point(56, 12);
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            Controls.AddRange(new Control[] { picture, label, ok });
            ok.Location = new Point(56, System.Math.Max(label.Height, 32) + 24);
            AcceptButton = CancelButton = ok;
        }

        /// <summary>Shows the message (its text is the MSG_ resource of its number) and waits for OK.</summary>
        public static DialogResult Show(MsgNum number, params string[] args)
        {
            string format = BtStrings.ResourceManager.GetString("MSG_" + number, BtStrings.Culture) ?? number.ToString();
            using (SeagullMessage box = new SeagullMessage(string.Format(format, args), Properties.Resources.error))
                return box.ShowDialog();
        }
    }
}
