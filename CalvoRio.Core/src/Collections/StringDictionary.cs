namespace CalvoRio.Core.Collections
{
    using System.Collections.Generic;

    /// <summary>
    /// Dictionary of strings by string key; keys are case-sensitive.
    /// </summary>
    public class StringDictionary : Dictionary<string, string>
    {
    }
}
