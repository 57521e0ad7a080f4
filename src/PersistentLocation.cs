/// <summary>
/// Persistent location whose save holds only the common fields, written into a LocationData; its
/// Owner component is looked up on first use and cached.
/// </summary>
public class PersistentLocation : PersistentObject
{
    private Owner _owner;

    public Owner Owner
    {
        get
        {
            if (_owner == null)
            {
                _owner = GetComponent<Owner>();
            }

            return _owner;
        }
    }
    
    public override PersistentData GetSaveData()
    {
        LocationData data = new LocationData();
        
        PopulateDefaultSave(data);
        
        return data;
    }

}
