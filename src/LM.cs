/*
 * Looks up localized UI strings by key from an XML table that is loaded from Resources on first
 * use and cached until reset. The text for each key comes from the child element named after the
 * current language. Replace then converts newline markers and angle-bracket entities in it.
 * Overloads substitute up to four arguments for the #0# to #3# placeholders, and the setText
 * overloads write the result into a UI Text.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using XmlParser;

public class LM
{
    /// <summary>
    /// Indexed by language id. The entry names double as the XML child element names read in
    /// setSource.
    /// </summary>
    public static string[] LANG_ARR = new string[]{ "all", "en", "zh" };

    /// <summary>
    /// 0 marks the language as not yet resolved, so the getter computes it on first read and caches
    /// the nonzero result.
    /// </summary>
    private static int _currentLang=0;
    public static int CURRENT_LANG
    {
        get
        {
            if (_currentLang==0)
            {
                _currentLang = Application.systemLanguage==SystemLanguage.Chinese?2:1;
                _currentLang = 1;
            }
            return _currentLang;
        }
    }

    /// <summary>
    /// Key-to-entry cache. Null means the table is not loaded yet or was cleared by reset.
    /// </summary>
    private static Dictionary<string, LangVO> _dic = null;

    /// <summary>
    /// Only clears the cache, so the next getText reloads and reparses the whole table.
    /// </summary>
    public static void reset()
    {
        _dic = null;
    }

    private static void setSource()
    {
        string langName = getLangNameByID(CURRENT_LANG);

        string strTXT = Resources.Load<TextAsset>("conf/lang").text;
        XMLParser xmlParser = new XMLParser();
        XMLNode root = xmlParser.Parse(strTXT);
        // Walks the first lang_Tab element to its lang children, one per key.
        XMLNodeList list = root.GetNodeList("lang_Tab>0>lang");

        int i;
        int nCount = list.Count;
        

        _dic = new Dictionary<string, LangVO>();

        for (i = 0; i < nCount; i++)
        {
            XMLNode p = list[i] as XMLNode;
            LangVO l = new LangVO();
            l.key = p.GetValue("id>0>_text");
            // Selects the child element named after the language, e.g. "en>0>_text" for language
            // id 1.
            string langstr = langName + ">0>_text";
            l.str = p.GetValue(langstr);
            // Uses indexer assignment rather than Add, so a repeated id replaces the earlier entry
            // instead of throwing.
            _dic[l.key] = l;
            
        }
    }

    public static string getText(string strKey)
    {
        if (_dic==null)
        {
            setSource();
        }

        // An unknown key falls back to the key itself, so missing entries show up as raw keys in
        // the UI.
        if (_dic.ContainsKey(strKey))
        {
            LangVO l = _dic[strKey];
            return Replace(l.str);
        }
        else
        {
            return strKey;
        }

        
    }

    public static string getLangNameByID(int id)
    {
        // Ids outside 0 to 2 throw IndexOutOfRangeException.
        return LANG_ARR[id];
    }

    public static string currentLangName
    {
        get
        {
            return getLangNameByID(CURRENT_LANG);
        }


    }

    public static string getText(string key, object param1)
    {
        string str = getText(key);
        str = Replace(str);
        // Replaces every "#0#" with the argument text, so "Cost #0#" with 25 gives "Cost 25". A
        // null argument throws from ToString.
        str = str.Replace(GetParam(0), param1.ToString());
        return str;
    }
    public static string getText(string key, object param1, object param2)
    {
        string str = getText(key);
        str = Replace(str);
        str = str.Replace(GetParam(0), param1.ToString());
        str = str.Replace(GetParam(1), param2.ToString());
        return str;
    }
    public static string getText(string key, object param1, object param2, object param3)
    {
        string str = getText(key);
        str = Replace(str);
        str = str.Replace(GetParam(0), param1.ToString());
        str = str.Replace(GetParam(1), param2.ToString());
        str = str.Replace(GetParam(2), param3.ToString());
        return str;
    }
    public static string getText(string key, object param1, object param2, object param3, object param4)
    {
        string str = getText(key);
        str = Replace(str);
        str = str.Replace(GetParam(0), param1.ToString());
        str = str.Replace(GetParam(1), param2.ToString());
        str = str.Replace(GetParam(2), param3.ToString());
        str = str.Replace(GetParam(3), param4.ToString());
        return str;
    }

    public static string GetParam(string strText)
    {
        // Wraps the text in WellNumber, so "abc" becomes "#abc#".
        return WellNumber + strText + WellNumber;
    }

    public static string GetParam(int nNum)
    {
        return WellNumber + nNum.ToString() + WellNumber;
    }

    public static string GetParam(char cChar)
    {
        return WellNumber + cChar.ToString() + WellNumber;
    }

    /// <summary>
    /// 获取：井号，替换内容标记符号
    /// </summary>
    public static char WellNumber
    {
        get { return '#'; }
    }

    public static string PartitionNumber
    {
        get { return " , "; }
    }

    public static void setText(Text txt, string key)
    {
        

        txt.text = Replace(getText(key));
        
    }

    public static void setText(Text txt, string key, object param1)
    {
        txt.text = getText(key, param1);
        
    }
    public static void setText(Text txt, string key, object param1, object param2)
    {
        txt.text = getText(key, param1, param2);
        
    }
    public static void setText(Text txt, string key, object param1, object param2, object param3)
    {
        txt.text = getText(key, param1, param2, param3);
        
    }
    public static void setText(Text txt, string key, object param1, object param2, object param3, object param4)
    {
        txt.text = getText(key, param1, param2, param3, param4);
   
    }

    /// <summary>
    /// Turns backslash-n markers, written as \n or as n\ in the table, into Environment.NewLine.
    /// Doubled markers are matched before single ones.
    /// </summary>
    public static string Replace(string strText)
    {
        strText = strText.Replace("n\\n\\", System.Environment.NewLine + System.Environment.NewLine);
        strText = strText.Replace("\\n\\n", System.Environment.NewLine + System.Environment.NewLine);
        strText = strText.Replace("n\\", System.Environment.NewLine);
        strText = strText.Replace("\\n", System.Environment.NewLine);

        // Entities are decoded after the newline markers, so an escaped "&lt;" in the table ends
        // up as a literal "<" in UI text.
        strText = strText.Replace("&lt;", "<");
        strText = strText.Replace("&gt;", ">");

        return strText;
    }

}
