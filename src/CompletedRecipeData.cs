/*
 * Stores one finished recipe's title, ingredient and instruction text with their headings, its
 * language and, when it came from a special order, the friend's name, and writes or reads these as
 * a small XML file. The first constructor takes the values directly and records the current
 * LocalizationManager language. The second constructor rebuilds the object from disk through Load.
 * Save builds a CompletedRecipe root with a lang attribute and title, ingredients, instructions
 * and optional specialOrder/friend children, and each Load helper reads the matching tag, so tag
 * and attribute names in each Save/Load pair must stay identical.
 */
using System.IO;
using System.Security;
using UnityEngine;
using System;
using Mono.Xml;

public class CompletedRecipeData
{
    private string m_RecipeTitle  = string.Empty;
    private string m_Ingredients  = string.Empty; 
    private string m_Instructions = string.Empty;
        /// <summary>
        /// m_Friend stays null unless a special order was given or a friend element was loaded, and
        /// m_IsSpecialOrder is set only together with it.
        /// </summary>
        private string m_Friend ;    private bool m_IsSpecialOrder = false;        
    
    private string m_IngredientsTitle  = string.Empty;
    private string m_InstructionsTitle = string.Empty;
    /// <summary>
    /// "EN" survives only when Load returns early on an empty file, because both constructors
    /// otherwise overwrite it.
    /// </summary>
    private string m_RecipeLang        = "EN";
    
    public CompletedRecipeData(string title, string ingredientsTitle, string ingredients, string instructionsTitle, string instructions ,SpecialOrder specialOrder)
        {
            m_RecipeTitle       = title;
            m_Ingredients       = ingredients;        
            m_IngredientsTitle  = ingredientsTitle;
            m_Instructions      = instructions;
            m_InstructionsTitle = instructionsTitle;
            
            // A null special order leaves IsSpecialOrder false, so SaveSpecialOrder writes no
            // specialOrder element.
            if(specialOrder != null)
            {
                m_IsSpecialOrder = true;
                m_Friend = specialOrder.Friend;
            }
            // The language is captured at construction, so a later language change does not alter
            // what Save writes.
            m_RecipeLang        = LocalizationManager.Instance.Language;
        }    
    
    /// <summary>
    /// Every field keeps its default value if the file turns out to be empty.
    /// </summary>
    public CompletedRecipeData(string path)
    {
        Load(path);
    }
    //---------------------------------    
    public string RecipeTitle
    {
        get { return m_RecipeTitle; }
    }
    public string Ingredients
    {
        get { return m_Ingredients; }
    }
    
    public string IngredientsTitle
    { 
        get { return m_IngredientsTitle; }
    }
    public string Instructions
    {
        get { return m_Instructions; }
    }
    public string InstructionsTitle
    {
        get { return m_InstructionsTitle; }
    }
    public bool IsSpecialOrder
    {
        get { return m_IsSpecialOrder; }
    }
    public string SpecialOrderFriend
    {
        get {return m_Friend;}
    }
    public string RecipeLang
    {
        get {return m_RecipeLang;}
    }
    //---------------------------------
    public void Save(string path)
    {
    SecurityElement root = new SecurityElement("CompletedRecipe");
    root.AddAttribute("lang",m_RecipeLang);
    
    // Child elements are added in this order, but loading searches by tag, so the order does not
    // matter when reading back.
    SaveRecipeTitle(root);
    SaveIngredients(root);
    SaveInstructions(root);
        SaveSpecialOrder(root);
    
    string xmlString = root.ToString();
        
        // StreamWriter replaces any existing file at path, and disposing it flushes the text to
        // disk.
        using (StreamWriter writer = new StreamWriter(path))
        {
             writer.Write(xmlString);
        }
    }
    
    private void Load(string path)
    {
        string str = File.ReadAllText(path);
        
    // An empty file logs an error and leaves every field at its default value.
    if(string.IsNullOrEmpty(str))
    {
    Debug.LogError("The path of the completed recipe doesn't exist");
    return;
    }
    
        var parser = new SecurityParser();
        parser.LoadXml(str);
        var root = parser.ToXml();
        
        // Attribute gives null when lang is absent; the fallback below replaces that value.
        m_RecipeLang = root.Attribute("lang");
    
        LoadRecipeTitle(root);
        LoadIngredients(root);
        LoadInstructions(root);
        LoadSpecialOrder(root);
        
        // This runs after the children are read, so a file without a lang attribute loads as "FR",
        // not the field's "EN" default.
        if(string.IsNullOrEmpty(m_RecipeLang))
            m_RecipeLang = "FR";
    }
    
    private void LoadRecipeTitle(SecurityElement root)
    {
        SecurityElement titleNode = root.SearchForChildByTag("title");
        if(titleNode != null)
        {        
            // An element with no text yields null Text; mapping it to an empty string keeps the
            // getter non-null.
            m_RecipeTitle = titleNode.Text != null ? titleNode.Text : string.Empty;
        }        
    }
    private void LoadIngredients(SecurityElement root)
    {
        SecurityElement ingredientsNode = root.SearchForChildByTag("ingredients");
        if(ingredientsNode != null)
        {
            // The title attribute is read without a fallback, so a missing attribute makes
            // IngredientsTitle null.
            m_IngredientsTitle = ingredientsNode.Attribute("title");
            m_Ingredients = ingredientsNode.Text != null ? ingredientsNode.Text : string.Empty;
        }
    }
    private void LoadInstructions(SecurityElement root)
    {
        SecurityElement instructionsNode = root.SearchForChildByTag("instructions");
        if(instructionsNode != null)
        {
            m_InstructionsTitle = instructionsNode.Attribute("title");
            m_Instructions = instructionsNode.Text != null ? instructionsNode.Text : string.Empty;
        }
    }
    private void LoadSpecialOrder(SecurityElement root)
    {
        SecurityElement specialNode = root.SearchForChildByTag("specialOrder");
        if(specialNode != null)
        {
            // A specialOrder element without a friend child leaves IsSpecialOrder false.
            SecurityElement friendNode = specialNode.SearchForChildByTag("friend");
            if(friendNode != null)
            {
                m_IsSpecialOrder = true;
                m_Friend = friendNode.Text != null ? friendNode.Text : string.Empty;
            }
        }
    }
    
    private void SaveRecipeTitle(SecurityElement root)
    {
        SecurityElement titleNode = new SecurityElement("title",m_RecipeTitle);
        root.AddChild(titleNode);
    }
    private void SaveIngredients(SecurityElement root)
    {
    SecurityElement ingredientsNode = new SecurityElement("ingredients",m_Ingredients);
    ingredientsNode.AddAttribute("title",m_IngredientsTitle);
    root.AddChild(ingredientsNode);
    }
    private void SaveInstructions(SecurityElement root)
    {
    SecurityElement instructionsNode = new SecurityElement("instructions",m_Instructions);
    instructionsNode.AddAttribute("title",m_InstructionsTitle);
    root.AddChild(instructionsNode);
    }
    private void SaveSpecialOrder(SecurityElement root)
    {
        // This element is written only for special orders, which lets LoadSpecialOrder restore
        // IsSpecialOrder from its presence alone.
        if(m_IsSpecialOrder)
        {
            SecurityElement specialNode = new SecurityElement("specialOrder");
            SecurityElement friend = new SecurityElement("friend",m_Friend.ToString());
            specialNode.AddChild(friend);
            root.AddChild(specialNode);
        }
    }
}
