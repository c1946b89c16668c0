/// @file SharingTextArea.cs
/// @brief Defines SharingTextArea.
using System;
using System.Collections.Generic;
using UnityEngine;

/// @brief Specialized text area for the ingredients list and
/// instructions list when rendering the information to
/// be shared by the player on social media.
public class SharingTextArea : TextArea
{
	private const float LINE_BREAK_TAB_SIZE = 40f;
	
	protected override float GetLineBreakIndentation()
	{
		// Lines wrapped automatically are indented by this fixed amount instead of the base class
		// value.
		return LINE_BREAK_TAB_SIZE;
	}
	
	/// @see TextArea#Build
	protected override void Build()
	{
		// Highlights the text
		m_Text = ParseAndReplaceText(m_Text);
		
		
		// Re-initializes variables
		if (m_Words != null)
		{
			m_Words.Clear();
			m_Words = null;
		}
		// Splitting on spaces and newlines makes each "/" marker its own word.
		m_Words = new List<string>(m_Text.Split(new char[]{' ', '\n'}));
		
		int nbWords = m_Words.Count;
		float currentWidth = 0;
		float indentation = 0;
		float mainLineHeight = 1f;
		
		float wordSpacing = m_WordSpacing;
		float lineHeight = m_LineHeight;
		
		int currentLine = 0;
		
		if (m_TextMeshes != null)
		{
			foreach(GameObject gameObj in m_TextMeshes)
			{
				Destroy(gameObj);
			}
			m_TextMeshes.Clear();
			m_TextMeshes = null;
		}
		m_TextMeshes = new List<GameObject>();
		
		// First line has special treatment
		m_LineCount++;
		GameObject newLine = NewLine(currentLine);
		
		for (int i = 0; i < nbWords; i++)
		{
			bool isBold = false;
			bool isObject = false;
			int objectIndex = -1;
			GameObject textObject = null;
			
			string currentWord = m_Words[i];
			
			if (currentWord.IndexOf('/') == 0)
			{
				// Lines advance toward negative Y, so every new line lowers currentLine by one.
				currentLine--;
				currentWidth = 0;
				indentation = 0;
				m_LineCount++;
				newLine = NewLine(currentLine);
			}
			else
			{
				if (currentWord.IndexOf('^') == 0)
				{
					// A leading '^' indents the rest of the line by four word spacings.
					indentation = 4*wordSpacing;
					currentWord = currentWord.Substring(1);
				}
				
				if (currentWord.IndexOf('#') == 0) // Custom text objects, use index 
				{
					isObject = true;
					// Only the single digit after '#' is read, so the index range is 0–9.
					objectIndex = int.Parse(currentWord[1].ToString());
				}
				else if (currentWord.Contains("@"))
				{
					int atIndex = currentWord.IndexOf('@');
					if (atIndex == 0)
					{
						currentWord = currentWord.Substring(1);
					}
					else
					{
						currentWord = currentWord.Substring(0, atIndex) + currentWord.Substring(atIndex+1);
					}
					
					textObject = (GameObject)Instantiate(m_BoldTextPrefab);
					isBold = true;
				}
				else
				{
					textObject = (GameObject)Instantiate(m_NormalTextPrefab);
				}
				
				if (textObject != null && !isObject)
				{
					// Sets up text parameters
					textObject.transform.parent = newLine.transform;
					textObject.transform.localPosition = new Vector3(currentWidth + indentation, currentLine * lineHeight, 0);
					textObject.transform.localScale = Vector3.one * (m_CharacterSize * mainLineHeight);
					
					TextMesh textObjectText = textObject.GetComponent<TextMesh>();
					textObjectText.text = currentWord;
					
					// Advances width and height, and creates a line break if need be
					currentWidth += textObjectText.renderer.bounds.extents.x * 2 + wordSpacing;
					// The word is placed first so its width can be measured, then moved to a new
					// indented line if it overflows.
					if (currentWidth + indentation > m_TextBounds.bounds.extents.x * 2) // Cutoff for line break
					{
						currentLine--;
						currentWidth = 0;
						
						m_LineCount++;
						newLine = NewLine(currentLine);
						
						// offsets new line from the left
						indentation = GetLineBreakIndentation();
						
						textObject.transform.parent = newLine.transform;
						textObject.transform.localPosition = new Vector3(indentation, currentLine * lineHeight, 0);
						currentWidth += textObjectText.renderer.bounds.extents.x * 2 + wordSpacing; // Re-creating variable due to new position
					}
					
					
					// Take care of the bold words' offset
					if (isBold)
					{
						textObject.transform.localPosition += boldTextOffset;
						currentWidth += boldTextOffset.x;
					}
					
					SetClippingShaderOnTextChildren(textObject);
					
					m_TextMeshes.Add(textObject);
				}
				else // It is a Custom text object
				{
					// Custom objects never wrap to a new line.
					GameObject customTextObject = m_TextObjects[objectIndex];
					
					// Sets up text parameters
					customTextObject.transform.parent = newLine.transform;
					customTextObject.transform.localPosition = new Vector3(currentWidth + customTextObject.renderer.bounds.extents.x + indentation,
						currentLine * lineHeight + m_TextObjectOffsetY, 0);
					
					// Advances width, no line break bc no text
					currentWidth += customTextObject.renderer.bounds.extents.x * 2 + wordSpacing;
					
					SetClippingShaderOnChildren(customTextObject);
				}
			}
		}
		
		if (m_AlignCenter)
		{
			AlignCenter();
		}
	}
}
