/*
 * Loads a named recipe definition from a Resources text asset: components grouped by type and
 * name, an ordered list of steps built by RecipeStepBuilder, and optional ingredient and
 * instruction keys stored as root attributes. Callers look up steps by index or nickname and
 * components through typed dictionaries, which return null for a type the file never declared. The
 * current special order is fetched lazily from SpecialOrderManager on first read and then cached.
 * m_SelectedAppliances is returned as-is and is not filled by loading.
 */
using System.Collections;
using System.Collections.Generic;
using Mono.Xml;
using System.Security;
using UnityEngine;
using System;

public class Recipe 
{
    /// <summary>
    /// Names of the optional root attributes read at the end of LoadRecipe.
    /// </summary>
    private const string INGREDIENT_KEY  = "ingredientKey";
    private const string INSTRUCTION_KEY = "instructionKey";
    
    // current selected special order
    protected SpecialOrder m_CurrentSpecialOrder = null;
    
    protected string m_RecipeName = string.Empty;
    
    /// <summary>
    /// Outer key is the component type parsed from the type attribute, and the inner key is the
    /// component's name attribute.
    /// </summary>
    protected Dictionary<BakingEnums.eComponentTypes,Dictionary<string,RecipeComponent>> m_Components = new Dictionary<BakingEnums.eComponentTypes, Dictionary<string, RecipeComponent>>();  
    protected List<RecipeStep>                                                           m_RecipeSteps = new List<RecipeStep>(); 
    protected Dictionary<string,string>                                                  m_SelectedAppliances = new Dictionary<string, string>();
    
    protected string m_InstructionKey = string.Empty;
    protected string m_IngredientKey  = string.Empty;
    
    
    
    /// <summary>
    /// LoadRecipe is virtual and is called here, so a subclass override runs before the subclass
    /// constructor body has set its own fields.
    /// </summary>
    public Recipe(string recipeName,string path)
    {
        m_RecipeName = recipeName;
        LoadRecipe(path);
    }
    //------------------------------
    // accessor
    //-----------------------------------
    public string RecipeName
    {
        get { return m_RecipeName;}
    }
    
    public Dictionary<string,RecipeComponent> Bowls
    {
        // Returns null rather than an empty dictionary when the file declared no component of this
        // type, so callers must check.
        get { return m_Components.ContainsKey(BakingEnums.eComponentTypes.BOWL) ? m_Components[BakingEnums.eComponentTypes.BOWL]:null; }
    }
    public Dictionary<BakingEnums.eComponentTypes,Dictionary<string,RecipeComponent>> Components
    {
        get { return m_Components;}
    }
    
    public Dictionary<string,RecipeComponent> Desserts
    {
        get { return m_Components.ContainsKey(BakingEnums.eComponentTypes.DESSERT) ? m_Components[BakingEnums.eComponentTypes.DESSERT]:null; }
    }
    
    public Dictionary<string,RecipeComponent> Tools
    {
        get{ return m_Components.ContainsKey(BakingEnums.eComponentTypes.TOOL) ? m_Components[BakingEnums.eComponentTypes.TOOL]:null; }
    }
    
    public string InstructionKey
    {
        get{ return m_InstructionKey; }
    }
    public string IngredientKey
    {
        get{ return m_IngredientKey; }
    }
    
    public int NbRecipeSteps
    {
        get{return m_RecipeSteps.Count;}
    }
    
    public Dictionary<string,string> SelectedAppliances
    {
        get { return m_SelectedAppliances;}
    }
    
    
    public SpecialOrder CurrentSpecialOrder
    {
        // If the manager finds no incomplete order, the field stays null and the lookup is
        // repeated on every read.
        get {  return m_CurrentSpecialOrder == null ? FindNextRecipeOrder():m_CurrentSpecialOrder;}
    }
    
    
    //------------
    // methods
    //------------
    public RecipeStep GetRecipeStep(int index)
    {
        // Out-of-range indices give null instead of throwing; with 3 steps, index 3 or -1 both
        // return null.
        if(index > -1 && index < m_RecipeSteps.Count)
            return m_RecipeSteps[index];
        
        return null;
    }
    
    public RecipeStep GetRecipeStep(string nickName)
    {
        // Steps are scanned in file order and the first step with a matching nickname wins.
        foreach(RecipeStep step in m_RecipeSteps)
        {
            if(step.StepNickName == nickName)return step;
        }
        return null;
        
    }
    // find next recipe order 
    protected SpecialOrder FindNextRecipeOrder()
    {
        m_CurrentSpecialOrder = SpecialOrderManager.Instance.FindFirstIncompleteSpecialOrder();
        return m_CurrentSpecialOrder;
    }
    
    protected virtual void LoadRecipe( string path)
    {
        
        // Resources.Load expects a path relative to a Resources folder without the file extension,
        // and gives null when nothing matches.
        TextAsset asset = Resources.Load(path) as TextAsset;
        
        if(asset == null)
        {
            Debug.LogError(" The path to recipe named " + path + " doesn't exist ");
            return;
        }
        
        var parser = new SecurityParser(); 
        parser.LoadXml(asset.text);
        var root = parser.ToXml();
         
         // Components are loaded before steps, and the key attributes after both.
         LoadComponents(root);
         LoadSteps(root);
        
        // When an attribute is absent its key stays an empty string.
        if(root.Attributes != null)
        {
            if(root.Attributes.Contains(INGREDIENT_KEY))
            {
                m_IngredientKey = root.Attribute(INGREDIENT_KEY);
        
            }
            if(root.Attributes.Contains(INSTRUCTION_KEY))
            {
                m_InstructionKey = root.Attribute(INSTRUCTION_KEY);
            }
        }
    }
    
    ~Recipe()
    {
        
        if(m_Components != null)
        {
            m_Components.Clear();
            m_Components = null;
        }
        
        if(m_RecipeSteps != null)
        {
            m_RecipeSteps.Clear();
            m_RecipeSteps = null;
        }
        
    }
    
    
    
    
    private void LoadSteps(SecurityElement root)
    {
        SecurityElement step = root.SearchForChildByTag("steps");       
        
        // Children come in document order, so a step's position in the file becomes its index for
        // GetRecipeStep.
        ArrayList  steps = step.Children;
        foreach(SecurityElement stepElement in steps)
        { 
        
            m_RecipeSteps.Add(RecipeStepBuilder.BuildStep(stepElement));
        }    
    }
    
    
    private void LoadComponents(SecurityElement root)
    {
        
        SecurityElement components = root.SearchForChildByTag("Components");
        if(components != null)
        {
            
            ArrayList comps = components.GetElementsByTagName("Component");
            foreach(SecurityElement comp in comps)
            {
                string name = comp.Attribute("name");
                string prefabName = comp.Attribute("prefabName");
                string str_type = comp.Attribute("type");
                
                // Enum.Parse is case-sensitive here and throws when the type text matches no
                // eComponentTypes member name, so the XML must use the exact member names.
                BakingEnums.eComponentTypes comp_type = (BakingEnums.eComponentTypes)Enum.Parse(typeof(BakingEnums.eComponentTypes),str_type);
                
                // A type's inner dictionary is created the first time a component of that type
                // appears.
                if(m_Components.ContainsKey(comp_type) == false)
                    m_Components.Add(comp_type,new Dictionary<string, RecipeComponent>());
                
                if(m_Components[comp_type].ContainsKey(name) )
                {
                   Debug.LogWarning("component named " + name + " of type " + comp_type + " is already registered");
                   return;
                }
                RecipeComponent rComp =  new RecipeComponent(name,prefabName);
                // copyFrom is optional, and when it is absent CopyFrom keeps its empty default.
                if( comp.Attributes.ContainsKey("copyFrom"))
                {
                    rComp.CopyFrom = comp.Attribute("copyFrom");
                }
                m_Components[comp_type].Add(name,rComp);
            }
        }
        
    }
    
    
    
}
