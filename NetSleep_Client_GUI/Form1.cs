using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;


namespace NetSleep_Client_GUI
{
    /// <summary>
    /// Sorts ListView rows by one column. When both cells parse as numbers they compare as numbers,
    /// otherwise as text ignoring case. "9" sorts before "10" as numbers, but after it as text.
    /// </summary>
    public class ListViewItemComparer : IComparer
    {
        private int col;
        private SortOrder order;

        public ListViewItemComparer(int column, SortOrder sOrder)
        {
            col = column;
            order = sOrder;
        }

        public int Compare(object x, object y)
        {
            ListViewItem itemX = x as ListViewItem;
            ListViewItem itemY = y as ListViewItem;
            
            // Anything that is not a ListViewItem compares equal instead of throwing.
            if (itemX == null || itemY == null) return 0;
            
            string textX = itemX.SubItems[col].Text;
            string textY = itemY.SubItems[col].Text;
            int result;
            
            double numberX, numberY;
            
            // Invariant culture keeps "2.5" meaning two and a half whatever the user's locale.
            // Float accepts signs, a decimal point and exponents, but not thousands separators. If
            // only one cell parses, both fall back to text.
            if (double.TryParse(textX, System.Globalization.NumberStyles.Float, 
                System.Globalization.CultureInfo.InvariantCulture, out numberX) && 
                double.TryParse(textY, System.Globalization.NumberStyles.Float, 
                System.Globalization.CultureInfo.InvariantCulture, out numberY))
            {
                result = numberX.CompareTo(numberY);
            }
            else
            {
                result = string.Compare(textX, textY, StringComparison.OrdinalIgnoreCase);
            }
            
            // Return reversed result if in Descending order
            return (order == SortOrder.Descending) ? -result : result;
        }
    }
    /// <summary>
    /// Settings dialog. Values are loaded into the controls on Load and written back only by Save
    /// and Close, so closing the window any other way discards edits.
    /// </summary>
    public class Form3 : Form
    {
        private IContainer components;
        private Label label1;
        private NumericUpDown numericUpDown1;
        private CheckBox checkBox1;
        private CheckBox checkBox2;
        private CheckBox checkBox3;
        private CheckBox checkBox4;
        private Button button1;
        private CheckBox checkBox5;

        public Form3()
        {
            InitializeComponent();
        }

        private void Form3_Load(object sender, EventArgs e)
        {
            // Timeout is stored in milliseconds and shown in seconds. Integer division drops the
            // remainder: 7500 shows as 7. The result must lie in the control's default 0–100
            // range, or the setter throws.
            numericUpDown1.Value = Properties.Settings.Default.Timeout / 1000;
            if (Properties.Settings.Default.OnCloseHide)
            {
                checkBox1.Checked = true;
            }
            else
            {
                checkBox1.Checked = false;
            }
            if (Properties.Settings.Default.AutoUpdate)
            {
                checkBox2.Checked = true;
            }
            else
            {
                checkBox2.Checked = false;
            }
            if (Properties.Settings.Default.AtStartup)
            {
                checkBox3.Checked = true;
            }
            else
            {
                checkBox3.Checked = false;
            }
            if (Properties.Settings.Default.StartHidden)
            {
                checkBox4.Checked = true;
            }
            else
            {
                checkBox4.Checked = false;
            }
            if (Properties.Settings.Default.CheckConnection)
            {
                checkBox5.Checked = true;
            }
            else
            {
                checkBox5.Checked = false;
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Seconds back to milliseconds: 7 becomes 7000.
            Properties.Settings.Default.Timeout = ((int)numericUpDown1.Value) * 1000;
            if (checkBox1.Checked)
            {
                Properties.Settings.Default.OnCloseHide = true;
            }
            else
            {
                Properties.Settings.Default.OnCloseHide = false;
            }
            if (checkBox2.Checked)
            {
                Properties.Settings.Default.AutoUpdate = true;
            }
            else
            {
                Properties.Settings.Default.AutoUpdate = false;
            }
            if (checkBox3.Checked)
            {
                try
                {
                    // A value named "NetSleep Client" under the current user's Run key makes
                    // Windows launch this executable at logon. CreateSubKey opens the key,
                    // creating it if absent.
                    using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\MICROSOFT\WINDOWS\CURRENTVERSION\Run", true))
                    {
                        if (rk != null) rk.SetValue("NetSleep Client", Application.ExecutablePath, RegistryValueKind.String);
                        rk.Close();
                    }
                }
                catch (Exception ex) { MessageBox.Show("Error: " + ex.Message, "NetSleep", MessageBoxButtons.OK, MessageBoxIcon.Error); }
                // The setting is recorded even when the registry write failed and an error was
                // shown.
                Properties.Settings.Default.AtStartup = true;
            }
            else
            {
                try
                {
                    using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\MICROSOFT\WINDOWS\CURRENTVERSION\Run", true))
                    {
                        // Passing false makes a missing value a no-op, so unticking works when the
                        // client was never registered.
                        if (rk != null) rk.DeleteValue("NetSleep Client", false);
                        rk.Close();
                    }
                }
                catch (Exception ex) { MessageBox.Show("Error: " + ex.Message, "NetSleep", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                Properties.Settings.Default.AtStartup = false;
            }
            if (checkBox4.Checked)
            {
                Properties.Settings.Default.StartHidden = true;
            }
            else
            {
                Properties.Settings.Default.StartHidden = false;
            }
            if (checkBox5.Checked)
            {
                Properties.Settings.Default.CheckConnection = true;
            }
            else
            {
                Properties.Settings.Default.CheckConnection = false;
            }
            // All settings are persisted in one write, before the form closes.
            Properties.Settings.Default.Save();
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form3));
            this.label1 = new Label();
            this.numericUpDown1 = new NumericUpDown();
            this.checkBox1 = new CheckBox();
            this.checkBox2 = new CheckBox();
            this.checkBox3 = new CheckBox();
            this.checkBox4 = new CheckBox();
            this.button1 = new Button();
            this.checkBox5 = new CheckBox();
            ((ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(109, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Timeout (In seconds):";
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new Point(127, 7);
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new Size(120, 20);
            this.numericUpDown1.TabIndex = 1;
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new Point(12, 43);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new Size(174, 17);
            this.checkBox1.TabIndex = 2;
            this.checkBox1.Text = "Miniminize to Tray when Closed";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.Location = new Point(12, 66);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new Size(180, 17);
            this.checkBox2.TabIndex = 3;
            this.checkBox2.Text = "Automatically Check for Updates";
            this.checkBox2.UseVisualStyleBackColor = true;
            // 
            // checkBox3
            // 
            this.checkBox3.AutoSize = true;
            this.checkBox3.Location = new Point(12, 89);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new Size(117, 17);
            this.checkBox3.TabIndex = 4;
            this.checkBox3.Text = "Start with Windows";
            this.checkBox3.UseVisualStyleBackColor = true;
            // 
            // checkBox4
            // 
            this.checkBox4.AutoSize = true;
            this.checkBox4.Location = new Point(12, 112);
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.Size = new Size(85, 17);
            this.checkBox4.TabIndex = 5;
            this.checkBox4.Text = "Start Hidden";
            this.checkBox4.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.Location = new Point(190, 153);
            this.button1.Name = "button1";
            this.button1.Size = new Size(96, 23);
            this.button1.TabIndex = 6;
            this.button1.Text = "Save and Close";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // checkBox5
            // 
            this.checkBox5.AutoSize = true;
            this.checkBox5.Location = new Point(12, 135);
            this.checkBox5.Name = "checkBox5";
            this.checkBox5.Size = new Size(175, 17);
            this.checkBox5.TabIndex = 7;
            this.checkBox5.Text = "Check If The Port is Reachable";
            this.checkBox5.UseVisualStyleBackColor = true;
            // 
            // Form3
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(298, 188);
            this.Controls.Add(this.checkBox5);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.checkBox4);
            this.Controls.Add(this.checkBox3);
            this.Controls.Add(this.checkBox2);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.numericUpDown1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form3";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Settings";
            this.Load += new EventHandler(this.Form3_Load);
            ((ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
