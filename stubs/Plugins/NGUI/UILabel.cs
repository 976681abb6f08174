// Stand-in for NGUI's UILabel: a widget holding text, with BBCode [url=...] links that can be hit-tested.
using System.Text;
using UnityEngine;

/// <summary>
/// Holds the text and its look. Hit tests (GetUrlAtPosition, GetWordAtPosition) lay the text out
/// from the widget's top-left corner in lines of fontSize pixels: a CJK character is fontSize wide,
/// any other character half of that, and a line wraps at the widget's width or at '\n'. BBCode tags
/// ([url=...], [/url], [b], [-], [ff0000] ...) take no room.
/// </summary>
public class UILabel : UIWidget
{
    [SerializeField] string mText = string.Empty;
    [SerializeField] int mFontSize = 16;

    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

    public string text
    {
        get { return mText; }
        set
        {
            if (value == null) value = string.Empty;
            if (mText != value)
            {
                mText = value;
                MarkAsChanged();
            }
        }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set
        {
            if (value < 1) value = 1;
            if (mFontSize != value)
            {
                mFontSize = value;
                MarkAsChanged();
            }
        }
    }

    /// <summary>
    /// The URL of the [url=...] link under the world position, or null when no link is there.
    /// </summary>
    public string GetUrlAtPosition(Vector3 worldPos)
    {
        int raw = GetRawIndexAtPosition(worldPos);
        if (raw < 0)
        {
            return null;
        }

        int open = mText.LastIndexOf("[url=", raw, System.StringComparison.Ordinal);
        if (open < 0)
        {
            return null;
        }
        int close = mText.LastIndexOf("[/url]", raw, System.StringComparison.Ordinal);
        if (close > open)
        {
            return null;
        }
        int end = mText.IndexOf(']', open);
        if (end < 0 || end > raw)
        {
            return null;
        }
        return mText.Substring(open + 5, end - open - 5);
    }

    /// <summary>
    /// The word under the world position (BBCode removed), or null when no word is there.
    /// </summary>
    public string GetWordAtPosition(Vector3 worldPos)
    {
        int index = GetCharacterIndexAtPosition(worldPos);
        if (index < 0)
        {
            return null;
        }

        string s = StripSymbols(mText);
        if (IsWordSeparator(s[index]))
        {
            return null;
        }

        int start = index;
        while (start > 0 && !IsWordSeparator(s[start - 1])) start--;
        int end = index + 1;
        while (end < s.Length && !IsWordSeparator(s[end])) end++;
        return s.Substring(start, end - start);
    }

    /// <summary>
    /// Index, in the text without BBCode, of the character under the world position; -1 if none.
    /// </summary>
    public int GetCharacterIndexAtPosition(Vector3 worldPos)
    {
        int[] map;
        string s = Strip(mText, out map);
        if (s.Length == 0)
        {
            return -1;
        }

        Vector3 local = cachedTransform.InverseTransformPoint(worldPos);
        Vector3[] corners = localCorners;
        float left = corners[0].x;
        float top = corners[1].y;
        float lineHeight = mFontSize;

        float x = left;
        float y = top;
        for (int i = 0; i < s.Length; i++)
        {
            char c = s[i];
            if (c == '\n')
            {
                x = left;
                y -= lineHeight;
                continue;
            }

            float advance = CharWidth(c);
            if (x > left && x + advance > left + mWidth)
            {
                x = left;
                y -= lineHeight;
            }

            if (local.x >= x && local.x < x + advance && local.y <= y && local.y > y - lineHeight)
            {
                return i;
            }
            x += advance;
        }
        return -1;
    }

    int GetRawIndexAtPosition(Vector3 worldPos)
    {
        int[] map;
        Strip(mText, out map);
        int index = GetCharacterIndexAtPosition(worldPos);
        return index < 0 ? -1 : map[index];
    }

    float CharWidth(char c)
    {
        return c >= 0x2E80 ? mFontSize : mFontSize * 0.5f;
    }

    static bool IsWordSeparator(char c)
    {
        return char.IsWhiteSpace(c) || c == ',' || c == '.' || c == ';' || c == ':' || c == '!' || c == '?'
            || c == '，' || c == '。' || c == '；' || c == '：' || c == '！' || c == '？';
    }

    static string StripSymbols(string text)
    {
        int[] map;
        return Strip(text, out map);
    }

    /// <summary>
    /// Removes BBCode tags; map[i] is the index in text of the i-th character kept.
    /// </summary>
    static string Strip(string text, out int[] map)
    {
        StringBuilder sb = new StringBuilder();
        int[] indices = new int[text.Length];
        int i = 0;
        while (i < text.Length)
        {
            if (text[i] == '[')
            {
                int end = text.IndexOf(']', i);
                if (end > i && IsTag(text.Substring(i + 1, end - i - 1)))
                {
                    i = end + 1;
                    continue;
                }
            }
            indices[sb.Length] = i;
            sb.Append(text[i]);
            i++;
        }

        map = new int[sb.Length];
        System.Array.Copy(indices, map, sb.Length);
        return sb.ToString();
    }

    static bool IsTag(string inner)
    {
        if (inner.Length == 0) return false;
        if (inner == "-" || inner == "b" || inner == "/b" || inner == "i" || inner == "/i" || inner == "u" || inner == "/u"
            || inner == "s" || inner == "/s" || inner == "sub" || inner == "/sub" || inner == "sup" || inner == "/sup"
            || inner == "c" || inner == "/c" || inner == "/url")
        {
            return true;
        }
        if (inner.StartsWith("url=")) return true;
        if (inner.Length == 6 || inner.Length == 8)
        {
            foreach (char c in inner)
            {
                if (!System.Uri.IsHexDigit(c)) return false;
            }
            return true;
        }
        return false;
    }
}
