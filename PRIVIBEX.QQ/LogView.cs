namespace PRIVIBEX.LIB
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Kind of a log row, shown in its first column.
    /// </summary>
    public enum RowType
    {
        Title,
        LogInfo,
        OK,
        Notice,
        Warring,
        Error
    }

    /// <summary>
    /// Log pane at the foot of the window: one row per message, marked by its RowType, with the
    /// newest row scrolled into view.
    /// </summary>
    public class LogView : ListView
    {
        private static readonly string[] rowTypeNames = new string[] { "标题", "信息", "成功", "注意", "警告", "错误" };

        public LogView()
        {
            this.Columns.Add("类型", 60);
            this.Columns.Add("信息", 680);
        }

        /// <summary>
        /// Safe to call from a worker thread: it then runs itself again on the UI thread through
        /// Invoke.
        /// </summary>
        public void AddLogInfo(RowType type, string message)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<RowType, string>(this.AddLogInfo), new object[] { type, message });
                return;
            }
            ListViewItem item = this.Items.Add(rowTypeNames[(int)type]);
            item.SubItems.Add(message);
            item.EnsureVisible();
        }
    }
}
