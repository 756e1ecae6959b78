/*
 * Provides the base for id-keyed lookup tables: each entry reports an integer id, and a table
 * loads an array of entries into a hashtable keyed by that id. It runs two per-entry hooks that
 * subclasses may override, then answers lookups by id, returning null for unknown ids.
 */
using System.Collections;

public abstract class DataBaseEntry
{
    public abstract int GetId { get; }
    
    protected DataBaseEntry() {}
    
    public override string ToString()
    {
        return "Id: " + GetId;
    }
}

public abstract class DataBase<T> where T : DataBaseEntry
{
    private Hashtable sData;
    
    public DataBase() : this("Database-" + typeof(T)) { }
    
    public DataBase(string _name)
    {
        sData = new Hashtable();
        Initialized = false;
        Name = _name;
    }
    
    public bool Initialized { get; private set; }

    public string Name { get; private set; }

    public virtual void Initialize(T[] _data)
    {
        for (int i = 0; i < _data.Length; ++i)
        {
            T entry = _data[i];

            InitializeEntry(entry);

            CheckEntryIntegrity(entry);

            // Hashtable.Add throws on a repeated id, which stops the load with Initialized still
            // false and earlier entries already stored.
            sData.Add(entry.GetId, entry);
        }

        Initialized = true;
    }

    protected virtual void InitializeEntry(T _entry)
    {
        
    }

    protected virtual void CheckEntryIntegrity(T _entry)
    {
    }

    public int DataCount
    {
        get
        {
            return sData.Count;
        }
    }

    public virtual T Get(int _id)
    {
        if (!sData.ContainsKey(_id))
        {
            return null;
        }
        
        return (T)sData[_id];

    }

    public override string ToString()
    {
        return Name + " -- (" + DataCount + " entries)";
    }
}
