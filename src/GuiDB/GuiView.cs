namespace GuiDB
{
    /// <summary>
    /// 楼层视图
    /// </summary>
    public class GuiView
    {
        public string UniqueId { get; set; }

        /// <summary>
        /// 楼层标高 (mm)
        /// </summary>
        public int GLevel { get; set; }

        /// <summary>
        /// 层高 (mm)
        /// </summary>
        public int GHeight { get; set; }

        public GuiFloor GFloor { get; set; }
    }

    /// <summary>
    /// 楼层
    /// </summary>
    public class GuiFloor
    {
        public string UniqueId { get; set; }
    }
}
