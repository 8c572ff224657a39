/*
 * Exercises three client pieces through what a user can reach: ListViewItemComparer on the text of
 * column 1, Form3 by setting its named controls and reading back the HKCU Run key, and PasswordBox
 * by answering its modal prompt from a timer. The Form3 test runs in steps that depend on each
 * other: one save, a fresh form that must show the saved values, then a second save that must
 * remove the Run value.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using NetSleep_Client_GUI;
using Xunit;

// The tests share the HKCU Run key and the open forms.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NetSleep.Tests
{
    public class ClientTests
    {
        /// <summary>
        /// Registry key names ignore case, so this upper-case path opens the usual Run key;
        /// InstallToolTests uses it too.
        /// </summary>
        public const string RunPath = @"SOFTWARE\MICROSOFT\WINDOWS\CURRENTVERSION\Run";

        /// <summary>
        /// Every item has the same column 0, so only column 1 decides the order.
        /// </summary>
        static ListViewItem Item(string cell)
        {
            return new ListViewItem(new[] { "same", cell });
        }

        [Fact]
        public void ComparerOrdersNumbersAsNumbersAndTextIgnoringCase()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // In de-DE the dot is a group separator, so a parse that follows the thread culture
            // could read "2.5" as 25; the 2.5 < 10 check below passes only if the comparer's
            // numbers don't follow the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                ListViewItemComparer ascending = new ListViewItemComparer(1, SortOrder.Ascending);
                // As text, "10" would sort before "9", so this checks numeric ordering.
                Assert.True(ascending.Compare(Item("9"), Item("10")) < 0);
                Assert.True(ascending.Compare(Item("2.5"), Item("10")) < 0);
                Assert.True(ascending.Compare(Item("lab"), Item("Office")) < 0);
                Assert.Equal(0, ascending.Compare(Item("den"), Item("DEN")));
                Assert.True(new ListViewItemComparer(1, SortOrder.Descending).Compare(Item("9"), Item("10")) > 0);
                // Comparing a plain string with an item is expected to give 0 rather than an
                // exception.
                Assert.Equal(0, ascending.Compare("9", Item("10")));
            }
            finally
            {
                // Restoring the culture in finally keeps de-DE from leaking into later tests on
                // this thread.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        static T Find<T>(Form form, string name) where T : Control
        {
            // The search includes nested controls, and Single throws if the name is missing or
            // appears twice.
            return (T)form.Controls.Find(name, true).Single();
        }

        static Form3 Open()
        {
            Form3 form = new Form3();
            // Show rather than ShowDialog returns at once, so the test can set the controls and
            // click them itself.
            form.Show();
            return form;
        }

        static void Save(bool check)
        {
            Form3 form = Open();
            Find<NumericUpDown>(form, "numericUpDown1").Value = 7;
            for (int i = 1; i <= 5; i++)
            {
                Find<CheckBox>(form, "checkBox" + i).Checked = check;
            }
            Find<Button>(form, "button1").PerformClick();
        }

        [Fact]
        public void Form3SavesSettingsAndStartWithWindows()
        {
            // Checking all five boxes has to create the Run value, and unchecking them in the
            // second Save has to remove it.
            Save(true);
            using (Form3 form = Open())
            {
                Assert.Equal(7, Find<NumericUpDown>(form, "numericUpDown1").Value);
                Assert.All(Enumerable.Range(1, 5), i => Assert.True(Find<CheckBox>(form, "checkBox" + i).Checked));
            }
            using (RegistryKey run = Registry.CurrentUser.OpenSubKey(RunPath))
            {
                // Form3 runs in the test's own process, so both sides see the same
                // Application.ExecutablePath.
                Assert.Equal(Application.ExecutablePath, run.GetValue("NetSleep Client"));
            }
            Save(false);
            using (RegistryKey run = Registry.CurrentUser.OpenSubKey(RunPath))
            {
                Assert.Null(run.GetValue("NetSleep Client"));
            }
        }

        static string Answer(string text, string button)
        {
            // A Forms timer ticks on this thread's message loop, which keeps running while
            // PasswordBox.Show blocks in its modal loop; the timer is started first because Show
            // only returns once the prompt closes.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // The prompt is found by its "Enter Password" title; until it is visible the tick
                // does nothing and tries again 100 ms later.
                Form prompt = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == "Enter Password");
                if (prompt == null) return;
                // Stopping first keeps a later tick from answering the prompt a second time.
                timer.Stop();
                prompt.Controls.OfType<TextBox>().Single().Text = text;
                prompt.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
            };
            timer.Start();
            return PasswordBox.Show("Password:");
        }

        [Fact]
        public void PasswordBoxReturnsTextOnOkAndEmptyOnCancel()
        {
            Assert.Equal("s3cret", Answer("s3cret", "OK"));
            // Cancel drops the typed text and gives an empty string.
            Assert.Equal("", Answer("s3cret", "Cancel"));
        }
    }
}
