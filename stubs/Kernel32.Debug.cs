// Stand-in for kernel32's OutputDebugStringA (Windows): the text goes to standard error.
internal unsafe partial class Module1
{
    internal static void OutputDebugStringA(sbyte* text)
    {
        System.Console.Error.Write(new string(text));
    }
}
