/*
 * Builds a Windows Forms window that lists every public static float and int field of Tweak, found
 * by reflection. Each field gets a row with a label, a text box and an OK button. Pressing OK
 * parses the box text and, if it parses, writes the value straight into the static field. Nothing
 * is written to disk, so changes last only as long as the process.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

namespace Gravity
{
    // Windows form allows for realtime tweaking (but not saving)
    class TweakPanel : Form
    {
        private Panel mainPanel;
        /// <summary>
        /// Vertical offset for the next row; each AddPanel call takes it and advances it by 30
        /// pixels.
        /// </summary>
        int bottom;
        
        // Initialize with everything in gravity.tweak
        public TweakPanel()
        {
            this.Text = "Tweak Panel";
            this.Size = new Size(315, 600);

            mainPanel = new Panel();
            mainPanel.Size = new Size(300, 560);
            mainPanel.Left = 0;
            mainPanel.Top = 0;
            // Scrolling keeps rows beyond the panel's 560-pixel height reachable.
            mainPanel.AutoScroll = true;
            bottom = 0;
            this.Controls.Add(mainPanel);

            this.ScanTweaks();
        }

        void ScanTweaks()
        {
            Type tweakType = typeof(Tweak);
            // Only public static fields are listed; field types other than float and int, such as
            // bool, are skipped by the checks below.
            MemberInfo[] fields = tweakType.FindMembers(MemberTypes.Field, BindingFlags.Public | BindingFlags.Static, null, null);
            foreach (var member in fields)
            {
                // Declared inside the loop body, so each setter closure captures its own field and
                // each OK button writes only its own row's field.
                FieldInfo fieldinfo = tweakType.GetField(member.Name);
                if (fieldinfo.FieldType.FullName == "System.Single")
                {
                    string label = fieldinfo.Name;
                    string value = fieldinfo.GetValue(null).ToString();
                    Action<string> setter = delegate(string inp)
                    {
                        float parsed;
                        // Text that fails to parse is ignored, leaving the field unchanged.
                        if (Single.TryParse(inp, out parsed))
                            fieldinfo.SetValue(null, parsed);
                    };
                    this.AddPanel(label, value, setter);
                }
                else if (fieldinfo.FieldType.FullName == "System.Int32")
                {
                    string label = fieldinfo.Name;
                    string value = fieldinfo.GetValue(null).ToString();
                    Action<string> setter = delegate(string inp)
                    {
                        int parsed;
                        if (Int32.TryParse(inp, out parsed))
                            fieldinfo.SetValue(null, parsed);
                    };
                    this.AddPanel(label, value, setter);
                }
            }
        }

        /// <summary>
        /// Lays out one row with the label at x 0, the text box at x 100 and the button at x 200;
        /// the box text is read only when OK is clicked, not while typing.
        /// </summary>
        void AddPanel(string label, string value, Action<string> setter)
        {
            int top = this.bottom;
            this.bottom += 30;

            Label labelItem = new Label();
            labelItem.Text = label;
            labelItem.Top = top;
            labelItem.Left = 0;
            this.mainPanel.Controls.Add(labelItem);

            TextBox entry = new TextBox();
            entry.Text = value;
            entry.Top = top;
            entry.Left = 100;
            this.mainPanel.Controls.Add(entry);

            Button ok = new Button();
            ok.Text = "OK";
            ok.Top = top;
            ok.Left = 200;
            ok.Click += delegate(object sender, EventArgs args)
            {
                setter(entry.Text);
            };
            this.mainPanel.Controls.Add(ok);
        }
    }
}
