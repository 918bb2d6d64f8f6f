/// <summary>
/// Pairs a lookup key with its text string.
/// </summary>
public struct LangVO{
   public string key;
   public string str;
};
