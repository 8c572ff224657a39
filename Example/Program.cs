/*
 * Builds a demo window whose list is filled from the command-line arguments, one row per argument.
 * Clicking a column header re-sorts the list by that column through ListViewItemComparer, and
 * repeated clicks on the same column flip the direction. Two buttons open the Settings dialog and
 * the password prompt.
 */
using System;
using System.Windows.Forms;
using NetSleep_Client_GUI;

namespace Example
{
    // Does the part of the client's main window: a sortable list, the Settings dialog and the password prompt.
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            ListView list = new ListView() { View = View.Details, Dock = DockStyle.Fill };
            list.Columns.Add("Name", 120);
            list.Columns.Add("Value", 80);
            foreach (string arg in args)
            {
                // Each argument is split on commas into cells, so "lab,3" becomes a row with Name
                // "lab" and Value "3".
                list.Items.Add(new ListViewItem(arg.Split(',')));
            }

            int sortColumn = -1;
            SortOrder order = SortOrder.Ascending;
            list.ColumnClick += (sender, e) =>
            {
                // A first click on column 1 gives Ascending because sortColumn starts at -1, a
                // second click gives Descending and a third gives Ascending again; clicking a
                // different column always starts at Ascending.
                order = (e.Column == sortColumn && order == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
                sortColumn = e.Column;
                // Assigning a new sorter makes the ListView sort its items again, so no explicit
                // Sort call is needed.
                list.ListViewItemSorter = new ListViewItemComparer(e.Column, order);
            };

            Button settings = new Button() { Text = "Settings", Dock = DockStyle.Bottom };
            settings.Click += (sender, e) => new Form3().ShowDialog();

            Button password = new Button() { Text = "Password", Dock = DockStyle.Bottom };
            password.Click += (sender, e) =>
            {
                string text = PasswordBox.Show("Password:");
                // Only the length of the entry is shown, never its text; an empty result covers
                // both Cancel and an empty box.
                MessageBox.Show(text.Length > 0 ? text.Length + " characters entered." : "No password entered.", "NetSleep");
            };

            Form form = new Form() { Text = "NetSleep Example", Width = 300, Height = 250 };
            form.Controls.Add(list);
            form.Controls.Add(settings);
            form.Controls.Add(password);
            Application.Run(form);
        }
    }
}
