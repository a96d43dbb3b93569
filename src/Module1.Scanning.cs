using System.Runtime.InteropServices;

// Scanning of C-like text: line comments, the items of a key/value pair (std.uk: the key string at
// +0, the value string at +28) and a container of such pairs.
internal unsafe partial class Module1
{
    [DllImport("libc")]
    internal static extern uint strspn(sbyte* text, sbyte* accept);

    [DllImport("libc")]
    internal static extern int isspace(int c);

    [DllImport("libc")]
    internal static extern int toupper(int c);

    /// <summary>
    /// Stops on the CR or LF (or Ctrl-Z, or the end) without consuming it.
    /// </summary>
    internal static sbyte* eatUntilEndOfLine(sbyte* p)
    {
        while (*p != 0 && *p != '\n' && *p != '\r' && *p != 26)
        {
            ++p;
        }
        return p;
    }

    /// <summary>
    /// Reads a key: a quoted string (quotes kept), a whole {block}, or a token ending at white space
    /// or one of = : , ; (where parsePair looks next). Returns past the white space and comments after
    /// it, stopping at a line end.
    /// </summary>
    internal static sbyte* parseKey(sbyte* p, std.ci* key)
    {
        return ReadPairItem(p, key, true);
    }

    /// <summary>
    /// Reads a value as parseKey reads a key, except that a token ends only at white space , or ;.
    /// </summary>
    internal static sbyte* parseValue(sbyte* p, std.ci* value)
    {
        return ReadPairItem(p, value, false);
    }

    private static sbyte* ReadPairItem(sbyte* p, std.ci* item, bool isKey)
    {
        sbyte* start = p;
        if (*p == '"' || *p == '\'')
        {
            p = eatCString(p);
        }
        else if (*p == '{')
        {
            p = eatCBlock(p);
        }
        else
        {
            while (*p != 0 && *p != ',' && *p != ';' && !(isKey && (*p == '=' || *p == ':')) && isspace((byte)*p) == 0)
            {
                ++p;
            }
        }
        AssignChars(item, start, (uint)(p - start));
        return eatWhiteAndCComments(p, true);
    }

    internal static void StringPair_Destruct(std.un* pair)
    {
        StdString_Tidy((std.ci*)((byte*)pair + 28), true, 0u);
        StdString_Tidy((std.ci*)pair, true, 0u);
    }

    /// <summary>
    /// Tears down a tree of pairs (std::map): the head node pointer at +4, the root in the head's
    /// parent link. A node: left +0, parent +4, right +8, the pair at +12, colour +68, and at +69 the
    /// nil flag, set only in the head, which also stands for every missing child.
    /// </summary>
    internal static void StringPairMap_Destruct(std.up* container)
    {
        int head = *(int*)((byte*)container + 4);
        EraseTreeNodes(*(int*)(head + 4));
        delete((void*)head);
    }

    private static void EraseTreeNodes(int node)
    {
        while (*(sbyte*)(node + 69) == 0)
        {
            EraseTreeNodes(*(int*)(node + 8));
            int left = *(int*)node;
            StringPair_Destruct((std.un*)(node + 12));
            delete((void*)node);
            node = left;
        }
    }
}
