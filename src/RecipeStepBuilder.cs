/*
 * Builds a recipe step from a parsed XML element by reflection: the tag plus "RecipeStep" names
 * the class, so the tag Revealing creates RevealingRecipeStep through its SecurityElement
 * constructor.
 */
using UnityEngine;
using System;

public class RecipeStepBuilder
{
    public static RecipeStep BuildStep(System.Security.SecurityElement child)
    {
        RecipeStep newRecipeStep = null;
        if (child != null)
        {
            Type classType = Type.GetType(child.Tag + "RecipeStep");

            // An unknown class name logs an error and returns null, as a null element does.
            if (classType == null)
                Debug.LogError("RecipeStep could not be instantiated as the element named " + child.Tag + "RecipeStep is not the name of a derived class of RecipeStep");
            else
                newRecipeStep = System.Activator.CreateInstance(classType, new object[] { child }) as RecipeStep;
        }
        return newRecipeStep;
    }
}
