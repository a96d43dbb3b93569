using NEd;

// The OblaVan registry's hash map (sj, 32 bytes) from refString names to counted values (ok
// holders). +0 the bucket array (each the index + 1 of its chain's first entry, 0 for none), +4 the
// bucket count, +20 the entry count, +24 the entry capacity, +28 the entries: 12 bytes each, +0 the
// index + 1 of the next entry in the chain, +4 the name, +8 the value. All zero is an empty map.
internal unsafe partial class Module1
{
    static uint sjHash(refString* name)
    {
        rcString* text = *(rcString**)name;
        byte* c = (byte*)RcString_GetChars(text);
        uint hash = 0u;
        for (uint i = RcString_GetLength(text); i > 0u; i--)
        {
            hash = hash * 31u + *c++;
        }
        return hash;
    }

    static int* sjBucket(sj* map, refString* name)
    {
        return *(int**)map + sjHash(name) % *(uint*)((byte*)map + 4);
    }

    static byte* sjEntry(sj* map, uint index)
    {
        return (byte*)*(int*)((byte*)map + 28) + index * 12u;
    }

    static void sjLink(sj* map, uint index)
    {
        int* bucket = sjBucket(map, (refString*)(sjEntry(map, index) + 4));
        *(int*)sjEntry(map, index) = *bucket;
        *bucket = (int)index + 1;
    }

    static void sjUnlink(sj* map, uint index)
    {
        int* link = sjBucket(map, (refString*)(sjEntry(map, index) + 4));
        while (*link != (int)index + 1)
        {
            link = (int*)sjEntry(map, (uint)(*link - 1));
        }
        *link = *(int*)sjEntry(map, index);
    }

    /// <summary>
    /// Sets a name's value: a name already there gets the new value (the old one released), any
    /// other name is added, the entries doubling and the buckets growing past one entry each.
    /// </summary>
    static void HashMap_Set(sj* map, refString* key, ok* value)
    {
        uint index = HashMap_Find(map, key);
        if (index != uint.MaxValue)
        {
            dvw((ok*)(sjEntry(map, index) + 8), value);
            return;
        }
        uint count = *(uint*)((byte*)map + 20);
        uint capacity = *(uint*)((byte*)map + 24);
        if (count == capacity)
        {
            capacity = capacity == 0u ? 8u : capacity * 2u;
            byte* entries = (byte*)@new(capacity * 12u);
            memmove(entries, sjEntry(map, 0u), count * 12u);
            delete(sjEntry(map, 0u));
            *(int*)((byte*)map + 28) = (int)entries;
            *(uint*)((byte*)map + 24) = capacity;
        }
        byte* entry = sjEntry(map, count);
        RefString_Construct((refString*)(entry + 4), key);
        dvv((ok*)(entry + 8), value);
        *(uint*)((byte*)map + 20) = count + 1u;
        if (count + 1u > *(uint*)((byte*)map + 4))
        {
            // HashMap_Rehash links every entry, the new one too.
            HashMap_Rehash(map, (count + 1u) * 2u);
        }
        else
        {
            sjLink(map, count);
        }
    }

    /// <summary>
    /// Removes the name's entry, releasing its name and value; the last entry moves into its place.
    /// </summary>
    static void HashMap_Remove(sj* map, refString* key)
    {
        uint index = HashMap_Find(map, key);
        if (index == uint.MaxValue)
        {
            return;
        }
        uint last = *(uint*)((byte*)map + 20) - 1u;
        sjUnlink(map, index);
        RefString_Destruct((refString*)(sjEntry(map, index) + 4));
        dvy((ok*)(sjEntry(map, index) + 8));
        if (index != last)
        {
            sjUnlink(map, last);
            memmove(sjEntry(map, index), sjEntry(map, last), 12u);
            sjLink(map, index);
        }
        *(uint*)((byte*)map + 20) = last;
    }

    static uint HashMap_Find(sj* map, refString* key)
    {
        if (*(int*)((byte*)map + 4) == 0)
        {
            return uint.MaxValue;
        }
        for (int next = *sjBucket(map, key); next != 0; next = *(int*)sjEntry(map, (uint)(next - 1)))
        {
            if (RefStringKeysEqual((refString*)(sjEntry(map, (uint)(next - 1)) + 4), key))
            {
                return (uint)(next - 1);
            }
        }
        return uint.MaxValue;
    }

    /// <summary>Rehashes into the smallest prime number of buckets not less than buckets.</summary>
    static void HashMap_Rehash(sj* map, uint buckets)
    {
        buckets = GetSmallestPrimeNotLessThan(buckets);
        int* array = (int*)@new(buckets * 4u);
        for (uint i = 0u; i < buckets; i++)
        {
            array[i] = 0;
        }
        delete(*(void**)map);
        *(int*)map = (int)array;
        *(uint*)((byte*)map + 4) = buckets;
        uint count = *(uint*)((byte*)map + 20);
        for (uint i = 0u; i < count; i++)
        {
            sjLink(map, i);
        }
    }
}
