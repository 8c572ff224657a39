using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using NetSleep_Client_GUI;
using Xunit;

namespace NetSleep.Tests
{
    public class ClientTests
    {
        static ListViewItem Item(string cell)
        {
            return new ListViewItem(new[] { "same", cell });
        }

        [Fact]
        public void ComparerOrdersNumbersAsNumbersAndTextIgnoringCase()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            ListViewItemComparer ascending = new ListViewItemComparer(1, SortOrder.Ascending);
            Assert.True(ascending.Compare(Item("9"), Item("10")) < 0);
            Assert.True(ascending.Compare(Item("2.5"), Item("10")) < 0);
            Assert.True(ascending.Compare(Item("lab"), Item("Office")) < 0);
            Assert.Equal(0, ascending.Compare(Item("den"), Item("DEN")));
            Assert.True(new ListViewItemComparer(1, SortOrder.Descending).Compare(Item("9"), Item("10")) > 0);
            Assert.Equal(0, ascending.Compare("9", Item("10")));
        }
    }
}
