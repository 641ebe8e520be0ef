using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds words of the sensitive-word list (Resources/SensitiveWords, one word a line) in a text.
/// The words are kept in a character tree, so a text is read once from each start position.
/// Letters are compared without case, so "Admin" matches "admin".
/// </summary>
public class SensitivewordFilter
{
    /// <summary>
    /// Match type 1: a match ends at the first whole word, the shortest one.
    /// </summary>
    public const int MIN_MATCH_TYPE = 1;

    class Node
    {
        public Dictionary<char, Node> next = new Dictionary<char, Node>();
        public bool isEnd;
    }

    Node root = new Node();

    public SensitivewordFilter()
    {
        TextAsset list = Resources.Load<TextAsset>("SensitiveWords");
        if (list == null)
        {
            Debug.Log("SensitiveWords list is missing");
            return;
        }
        foreach (string line in list.text.Split('\n'))
        {
            string word = line.Trim().ToLowerInvariant();
            if (word.Length == 0)
            {
                continue;
            }
            Node node = root;
            foreach (char c in word)
            {
                Node child;
                if (!node.next.TryGetValue(c, out child))
                {
                    child = new Node();
                    node.next[c] = child;
                }
                node = child;
            }
            node.isEnd = true;
        }
    }

    /// <summary>
    /// True when txt contains a word of the list. matchType 1 (MIN_MATCH_TYPE, the only type the
    /// game uses) stops at the shortest word; for this yes/no answer any match is enough.
    /// </summary>
    public bool isContaintSensitiveWord(string txt, int matchType)
    {
        if (string.IsNullOrEmpty(txt))
        {
            return false;
        }
        string text = txt.ToLowerInvariant();
        for (int i = 0; i < text.Length; i++)
        {
            Node node = root;
            for (int j = i; j < text.Length; j++)
            {
                if (!node.next.TryGetValue(text[j], out node))
                {
                    break;
                }
                if (node.isEnd)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
