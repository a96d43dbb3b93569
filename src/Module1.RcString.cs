using NEd;

// Reference-counted strings (rcString, 36 bytes: vtable +0, count +4, the ct of the text and its
// terminating zero at +8, so +28 is the length plus one) and the refString list fc.
internal unsafe partial class Module1
{
    internal static rcString* cen(rcString* self, sbyte* cstring)
    {
        throw new System.NotImplementedException();
    }

    internal static rcString* cen(rcString* self, sbyte character)
    {
        throw new System.NotImplementedException();
    }

    internal static rcString* cen(rcString* self, rcString* source)
    {
        throw new System.NotImplementedException();
    }

    internal static rcString* cvn(refString* self)
    {
        throw new System.NotImplementedException();
    }

    internal static void cvk(rcString* self, sbyte character)
    {
        throw new System.NotImplementedException();
    }

    internal static int czp(rcString* self, sbyte* cstring)
    {
        throw new System.NotImplementedException();
    }

    internal static int czp(int self, sbyte* cstring)
    {
        throw new System.NotImplementedException();
    }

    internal static void dcp(fc* self, uint capacity)
    {
        throw new System.NotImplementedException();
    }

    internal static void* dcn(refString* array, uint flags)
    {
        throw new System.NotImplementedException();
    }
}
