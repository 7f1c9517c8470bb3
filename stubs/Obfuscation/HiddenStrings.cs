// Stand-in for the obfuscator's runtime that the shipped program carried. It decodes nothing:
// every hidden-string call returns a key that names no resource, and the start-up calls do nothing.
using System.Globalization;

namespace StringTable
{
    public static class Decoder
    {
        public static string Get(int id) { return "#" + id.ToString(CultureInfo.InvariantCulture); }
    }
}

namespace RuntimeInit
{
    public static class Loader
    {
        public static void Initialize() { }
    }
}

namespace iCMrZ1DD6bNqiKXWHQ
{
    public static class NtJC8lErba60cqXeL6
    {
        public static string P8gATGZvrM(int id) { return StringTable.Decoder.Get(id); }
    }
}

namespace zRkc1xgKdUKfrNySQi
{
    public static class fRVORmwaOhhf5kQAad
    {
        public static string LJG7EEwI44() { return string.Empty; }
    }
}

namespace Uqvjho9sZqcUdm9II1
{
    public static class to9OlUfAkZ6IRRVAWh
    {
        public static void B4Z3IWozfSkQw() { }
    }
}
