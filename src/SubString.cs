/*
 * Holds one label variable's name and the value read for it at open.
 */
namespace Sample_PrintLabel
{
    public class SubString
    {
        public SubString(string subName, string subValue)
        {
            Name = subName;
            Value = subValue;
        }
        public string Name { get; }
        public string Value { get; set; }
    }
}
