// Stands in for user32.dll: CharUpperBuffA and CharLowerBuffA, converting the ASCII letters in
// place and returning the number of characters processed.
internal unsafe partial class Module1
{
    internal static uint CharUpperBuffA(sbyte* text, uint length)
    {
        for (uint i = 0u; i < length; i++)
        {
            if (text[i] >= 'a' && text[i] <= 'z')
            {
                text[i] -= 32;
            }
        }
        return length;
    }

    internal static uint CharLowerBuffA(sbyte* text, uint length)
    {
        for (uint i = 0u; i < length; i++)
        {
            if (text[i] >= 'A' && text[i] <= 'Z')
            {
                text[i] += 32;
            }
        }
        return length;
    }
}
