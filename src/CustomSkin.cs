/*
 * Stores a skin's material, base color, costs and paint colors, and tracks a selected color index
 * that the three color methods read or cycle with wraparound, returning OriginalColor when the
 * list is empty.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class CustomSkin {
	public string SkinName;
	public Material MainMaterial;
	public Color OriginalColor;
	public List<Color> AvailableColors;
	public long SkinCost;
	public long PaintCost;
	
	/// <summary>
	/// Still serialized as a public field, only hidden in the Inspector; ReSet returns it to 0.
	/// </summary>
	[HideInInspector]
	public int selectedColorIndex;
	
	public CustomSkin() {
	
	}
	
	public void ReSet() {
	    selectedColorIndex = 0;
	}
	
	public Color SelectedColor() {
	    
	    if(AvailableColors.Count ==0) {
	        return OriginalColor;
	    }
	    
		return AvailableColors[selectedColorIndex];
	}
	
	public Color NextAvailableColor() {
	    
	    if(AvailableColors.Count ==0) {
	        return OriginalColor;
	    }
	    
	    // With 3 colors, index 2 wraps to 0; otherwise it advances by one.
	    if(selectedColorIndex >= AvailableColors.Count -1) {
	        selectedColorIndex = 0;
	    } else {
    		selectedColorIndex +=1;
	    }
	    
		return AvailableColors[selectedColorIndex];
	}
	
	public Color PreviousAvailableColor() {
	    
	    if(AvailableColors.Count ==0) {
	        return OriginalColor;
	    }
	    
	    // Index 0 wraps to the last color, e.g. 2 for 3 colors.
	    if(selectedColorIndex == 0) {
	        selectedColorIndex = AvailableColors.Count -1;
	    } else {
    		selectedColorIndex -=1;
	    }
	    
		return AvailableColors[selectedColorIndex];
	}
}
