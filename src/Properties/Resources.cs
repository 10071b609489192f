// 占位资源：_16_kaeru 原为 16x16 的窗口及托盘图标，这里只是一张空白的 16x16 位图。
namespace CoursePlayer.Properties
{
    internal class Resources
    {
        internal static System.Drawing.Bitmap _16_kaeru
        {
            get
            {
                return new System.Drawing.Bitmap(16, 16);
            }
        }
    }
}
