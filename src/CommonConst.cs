namespace CoursePlayer
{
    /// <summary>
    /// Program-wide flags.
    /// </summary>
    class CommonConst
    {
        // 登录窗口的试用按钮设置为true
        public static bool IS_TRIAL = false;
    }
}
