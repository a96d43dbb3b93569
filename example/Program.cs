/*
 * Runs a few library calls end to end and prints each result: a C time converted to a file time
 * and back, bytes turned into hex, a counted string built up by appends, and the MD5 digest of
 * three bytes.
 */
using System;
using System.Reflection;
using System.Text;

// Prints what a few jobs of the library give, in the 32-bit runtime.
static unsafe class Example
{
    static void Main()
    {
        Console.WriteLine("pointer size: " + IntPtr.Size);

        // The file time is held in two 32-bit words, and the print shows word 0 and then word 1,
        // each as eight hex digits.
        int* fileTime = stackalloc int[2];
        Module1.PathTime_Construct((NEd.cPathTime*)fileTime, 1700000000L);
        Console.WriteLine($"C time 1700000000 -> file time 0x{fileTime[0]:X8}{fileTime[1]:X8} -> C time {Module1.PathTime_ToCTime((NEd.cPathTime*)fileTime)}");

        byte* bytes = stackalloc byte[] { 0xDE, 0xAD, 0xBE, 0xEF };
        sbyte* hex = stackalloc sbyte[8];
        Module1.BytesToHex(4, bytes, hex, false);
        // The string takes exactly 8 characters, so the hex buffer needs no terminating zero.
        Console.WriteLine("bytes DE AD BE EF -> hex " + new string(hex, 0, 8));

        NEd.refString text;
        NEd.refString suffix;
        // The terminating zero is encoded along with each text because the constructors are given
        // C strings.
        fixed (byte* hello = Encoding.ASCII.GetBytes("hello\0"), world = Encoding.ASCII.GetBytes(", world\0"))
        {
            Module1.RefString_Construct(&text, (sbyte*)hello);
            Module1.RefString_Construct(&suffix, (sbyte*)world);
        }
        Module1.RefString_Append(&text, &suffix);
        Module1.RefString_Append(&text, (sbyte)'!');
        // A refString's first word is the pointer to its rcString, read the same way
        // RefString_GetWritable reads it.
        NEd.rcString* value = *(NEd.rcString**)&text;
        Console.WriteLine($"rcString \"hello\" appended with \", world\" and '!' -> \"{new string(Module1.RcString_GetChars(value))}\" (length {Module1.RcString_GetLength(value)})");
        Module1.RefString_Destruct(&suffix);
        Module1.RefString_Destruct(&text);

        // ComputeMd5 is declared without an access modifier in Module1.Int128VectorAndRegistry.cs, so it is reached by its function pointer.
        var computeMd5 = (delegate*<Porcupine.Int128*, int, byte*, Porcupine.Int128*>)typeof(Module1)
            .GetMethod("ComputeMd5", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(Porcupine.Int128*), typeof(int), typeof(byte*) }, null)
            .MethodHandle.GetFunctionPointer();
        Porcupine.Int128 digest;
        byte* digestBytes = stackalloc byte[16];
        sbyte* digestHex = stackalloc sbyte[32];
        fixed (byte* abc = Encoding.ASCII.GetBytes("abc"))
        {
            // The count is 3 because GetBytes adds no terminator to "abc".
            computeMd5(&digest, 3, abc);
        }
        Module1.Int128ToBytes(&digest, digestBytes);
        Module1.BytesToHex(16, digestBytes, digestHex, false);
        Console.WriteLine("MD5 of \"abc\" -> " + new string(digestHex, 0, 32));
    }
}
