using System;
using System.Reflection;

// Module1.Int128VectorAndRegistry.cs declares its functions without an access modifier (private). Tests reach one through
// its function pointer: (delegate*<std.rg*, uint, uint>)PrivateMethods.Get("Int128Vector_ComputeGrowth", typeof(std.rg*), typeof(uint)).
static class PrivateMethods
{
    internal static IntPtr Get(string name, params Type[] parameterTypes)
    {
        return typeof(Module1).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static, null, parameterTypes, null).MethodHandle.GetFunctionPointer();
    }
}
