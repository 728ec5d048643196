/*
 * Plain data holder with one integer and three string properties.
 */
namespace SuperRumble_Launcher
{
    public class LogClass
    {
        public int st { get; set; }
        public string ai { get; set; }
        public string ss { get; set; }
        public string msg { get; set; }
    }
}
