using NEd;

// The OblaVan registry's hash map (sj) from refString names to counted values (ok holders).
internal unsafe partial class Module1
{
    static void etd(sj* map, refString* key, ok* value)
    {
        throw new System.NotImplementedException();
    }

    static void ete(sj* map, refString* key)
    {
        throw new System.NotImplementedException();
    }

    static uint evp(sj* map, refString* key)
    {
        throw new System.NotImplementedException();
    }

    static void evn(sj* map, uint buckets)
    {
        throw new System.NotImplementedException();
    }
}
