using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Xml.Serialization;


namespace ModulStruct
{
    /// <summary>
    /// List view that shows one parameter per row, with a name column and a value column.
    /// </summary>
    public class ParamListView : ListView
    {
        //Структуры и импорты для реализации сетки в ListView
        const int LVM_GETEXTENDEDLISTVIEWSTYLE = 0x1037;
        /// <summary>
        /// Extended styles are read first and then OR-ed, so styles already set on the control are
        /// kept.
        /// </summary>
        const int LVM_SETEXTENDEDLISTVIEWSTYLE = 0x1036;
        const int LVS_EX_GRIDLINES = 0x01;
        const int LVS_EX_GRADIENT = 0x20000000;

        ColumnHeader columnHeaderTitle;
        ColumnHeader columnHeaderValue;

        /// <summary>
        /// coredll.dll is the Windows CE system library. These imports exist because the control
        /// exposes no managed property for grid lines.
        /// </summary>
        [DllImport("coredll.dll")]
        private static extern int SendMessageW(int hWnd, int wMsg, int wParam, int lParam);
        [DllImport("coredll.dll")]
        private static extern int GetFocus();

        /// <summary>
        /// Возвращает выбранный в ListView параметр, если выбран
        /// </summary>
        /// <returns>Возвращает выбранный в ListView параметр, если выбран.
        /// В противном случае возвращает null</returns>
        public ParamListViewItem SelectedParam
        {
            get
            {
                ParamListViewItem parSel = null;
                // Only ParamListViewItem rows count. With several rows selected, the last matching
                // row in SelectedIndices wins. It returns null when no row matches.
                foreach (int index in SelectedIndices)
                {
                    if (Items[index] is ParamListViewItem)
                        parSel = (ParamListViewItem)Items[index];
                }
                return parSel;
            }
        }
        /// <summary>
        /// Конструктор
        /// </summary>
        public ParamListView()
        {
            //Задаётся Title и Value в View Details
            columnHeaderTitle = new ColumnHeader();
            columnHeaderTitle.Text = "Название";
            columnHeaderTitle.Width = 162;
            columnHeaderValue = new ColumnHeader();
            columnHeaderValue.Text = "Значение";
            columnHeaderValue.TextAlign = HorizontalAlignment.Center;
            columnHeaderValue.Width = 60;
            // Columns are added in this order because Refresh writes the value into SubItems[1],
            // which is the second column.
            Columns.Add(columnHeaderTitle);
            Columns.Add(columnHeaderValue);
        }
        /// <summary>
        /// Отображает сетку вокруг элементов ListView
        /// </summary>
        public void SetGridLines()
        {
            // The control's window handle is taken from GetFocus, so the control must take focus
            // first or the message goes to another window.
            this.Focus();
            int hWn = GetFocus();
            int i = SendMessageW(hWn, LVM_GETEXTENDEDLISTVIEWSTYLE, 0, 0);
            i = i | LVS_EX_GRIDLINES;
            SendMessageW(hWn, LVM_SETEXTENDEDLISTVIEWSTYLE, 0, i);
            // The repaint makes the new grid lines show at once.
            this.Refresh();
        }
    }
}
