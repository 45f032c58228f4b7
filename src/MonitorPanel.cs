/*
 * Windows form that shows one label per id, updating the text for known ids and appending a new
 * label for unseen ones.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Gravity
{
    class MonitorPanel : Form
    {
        #region monitoring labels

        Dictionary<string, Label> labels;

        public MonitorPanel()
        {
            Text = "Monitor Panel";
            Size = new System.Drawing.Size(300, 50);
            labels = new Dictionary<string, Label>();
        }

        public void Monitor(string id, string text)
        {
            if (labels.ContainsKey(id))
            {
                labels[id].Text = id + ": " + text;
            }
            else
            {
                var label = new Label();
                label.Text = id + ": " + text;
                // Each new label is placed 40 above the current bottom, then the form grows by 30:
                // from height 50, the first label sits at 10 and the second at 40.
                label.Top = this.Size.Height - 40;
                this.Size = new System.Drawing.Size(this.Size.Width, this.Size.Height + 30);
                label.Left = 0;
                label.Width = 300;

                this.Controls.Add(label);
                labels[id] = label;
            }
        }

        #endregion
    }
}
