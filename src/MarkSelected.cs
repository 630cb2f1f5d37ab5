/*
 * Highlights one selected Image and one selected Outline at a time, restoring the look of the one
 * selected before. Start seeds the outline selection from CurrentSelectedOutline, so the first
 * click can clear that border.
 */
using UnityEngine;
using UnityEngine.UI;

public class MarkSelected : MonoBehaviour {
	public Color SelectedColor = Color.gray;
	public Color BoderColor = Color.blue;

	public Outline CurrentSelectedOutline;

	private Image _lastSelectedImage;
	private Outline _lastSelectedOutline;

	// Use this for initialization
	public void Start () {
		_lastSelectedOutline = CurrentSelectedOutline;
	}

	public void MarkImageSelected(Image selectedImage) {
		// Without this check, picking the same image again would tint it and then reset it to
		// white.
		if (_lastSelectedImage == selectedImage) 
			return;

		selectedImage.color = SelectedColor;
		// The first call finds no earlier image, so it only tints.
		if (_lastSelectedImage != null)
			_lastSelectedImage.color = Color.white;

		_lastSelectedImage = selectedImage;
	}

	public void MarkBorderSelected(Outline outline) {
		if (_lastSelectedOutline == outline) 
			return;

		outline.effectColor = BoderColor;
		if (_lastSelectedOutline != null)
			_lastSelectedOutline.effectColor = Color.clear;

		_lastSelectedOutline = outline;
	}
}
