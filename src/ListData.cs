namespace BL3675
{
    /// <summary>
    /// 列表数据: one row of the list view; the export writes the columns in this order.
    /// </summary>
    public class ListData
    {
        public string No { get; set; }

        public string Material { get; set; }

        public string Data { get; set; }

        public string Unit { get; set; }

        public string Day { get; set; }

        public string Time { get; set; }
    }
}
