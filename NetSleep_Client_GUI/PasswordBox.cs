/*
 * Builds a small modal Windows Forms dialog on the fly with a prompt label, a masked text box and
 * OK and Cancel buttons, shows it, and returns what was typed.
 */
using System.Windows.Forms;

namespace NetSleep_Client_GUI
{
    public static class PasswordBox
    {
        /// <summary>
        /// Returns the typed text only when the dialog closes with OK. Cancel, Escape or closing
        /// the window all give an empty string.
        /// </summary>
        public static string Show(string promptText, string titleText = "Enter Password")
        {
            Form prompt = new Form()
            {
                Width = 350,
                Height = 150,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                Text = titleText,
                StartPosition = FormStartPosition.CenterScreen,
                MaximizeBox = false,
                MinimizeBox = false
            };

            Label textLabel = new Label()
            {
                Left = 20,
                Top = 15,
                Text = promptText,
                Width = 400
            };

            // UseSystemPasswordChar hides each typed character behind the system's password glyph.
            TextBox passwordBox = new TextBox()
            {
                Left = 20,
                Top = 40,
                Width = 295,
                UseSystemPasswordChar = true
            };

            Button okButton = new Button()
            {
                Text = "OK",
                Left = 135,
                Width = 80,
                Top = 75,
                DialogResult = DialogResult.OK
            };

            Button cancelButton = new Button()
            {
                Text = "Cancel",
                Left = 235,
                Width = 80,
                Top = 75,
                DialogResult = DialogResult.Cancel
            };

            // Enter and Escape press these buttons, whose DialogResult values close the dialog
            // with OK or Cancel.
            prompt.AcceptButton = okButton;
            prompt.CancelButton = cancelButton;

            prompt.Controls.Add(textLabel);
            prompt.Controls.Add(passwordBox);
            prompt.Controls.Add(okButton);
            prompt.Controls.Add(cancelButton);

            // ShowDialog blocks until the form closes. The text box's Text can still be read after
            // that.
            if (prompt.ShowDialog() == DialogResult.OK)
            {
                return passwordBox.Text;
            }

            return string.Empty;
        }
    }
}
