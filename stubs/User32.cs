// Stands in for user32.dll: CharUpperBuffA and CharLowerBuffA.
internal unsafe partial class Module1
{
    internal static uint CharUpperBuffA(sbyte* text, uint length)
    {
        throw new System.NotImplementedException();
    }

    internal static uint CharLowerBuffA(sbyte* text, uint length)
    {
        throw new System.NotImplementedException();
    }
}
