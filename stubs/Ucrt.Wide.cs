// Stand-in for the Windows C runtime's _wtoi (UTF-16 text, which glibc's wide functions do not read).
internal unsafe partial class Module1
{
    /// <summary>
    /// Like atoi: leading white space, an optional sign, then decimal digits up to the first other
    /// character. A value out of range gives int.MaxValue or int.MinValue.
    /// </summary>
    internal static int _wtoi(char* text)
    {
        while (*text == ' ' || (*text >= '\t' && *text <= '\r'))
        {
            text++;
        }
        bool negative = *text == '-';
        if (*text == '-' || *text == '+')
        {
            text++;
        }
        long value = 0;
        while (*text >= '0' && *text <= '9')
        {
            value = value * 10 + (*text - '0');
            if (value > 2147483648L)
            {
                value = 2147483648L;
            }
            text++;
        }
        if (negative)
        {
            value = -value;
        }
        return value > int.MaxValue ? int.MaxValue : (int)value;
    }
}
