/// <summary>
/// Holds one recipe component's name, the prefab name it uses and an optional copyFrom source;
/// Recipe sets CopyFrom after construction only when the XML declares it, and otherwise it stays
/// empty.
/// </summary>
public class RecipeComponent 
{
    
    protected  string m_ID                = string.Empty;
    protected  string m_PrefabName        = string.Empty;
    protected  string m_CopyFrom          = string.Empty;
    
    public RecipeComponent(string id,string prefabName)
    {
        m_ID = id;
        m_PrefabName = prefabName;
    }
    
    //----------
    // accessor
    //----------
    
    public string ID
    {
        get {return m_ID;}
    
    }   
     public string PrefabName
    {
        get { return m_PrefabName;}
    }
    
    public string CopyFrom
    {
        get {return m_CopyFrom;}
        set {m_CopyFrom = value;}
    }
}
