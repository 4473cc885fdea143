/*
 * Colour swatch bound to either the main or the alt tint of the pet's current item. Each colour
 * set recolours the material, updates the user pet's matching tint and remembers the value.
 * OnEnable reapplies the remembered colour, and picker callbacks arrive as HSB colours forced to
 * full opacity.
 */
using UnityEngine;
using Model;


namespace UI.PCC.Looks {
public class Tinter : MonoBehaviour {

	public bool main;
	public Material material;
	
	void Start () {
		Tint tint = new Tint();
		if (main) {
			_lastColor = tint.main;
		} else {
			_lastColor = tint.alt;
		}
		color = _lastColor;
		_started = true;
	}
	
	/// <summary>
	/// Skipped before Start, because _lastColor has not been seeded from a default Tint yet.
	/// </summary>
	void OnEnable() {
		if (_started) {
			color = _lastColor;
		}
	}
	
	private Color _lastColor;
	private bool _started = false;

	private Color _color;
	public Color color {
		get {
			return _color;
		}
		set {
			_color = value;
			material.color = _color;
			if (main) {
				Singleton<Model.User>.Instance.pet.tintCurrentMain(_color);
			} else {
				Singleton<Model.User>.Instance.pet.tintCurrentAlt(_color);
			}
			
			_lastColor = color;
		}
	}
	
	void OnColorChange(ColorPicker.HSBColor hsbColor) {
		Color color = hsbColor.ToColor();
		color.a = 1.0f;
		this.color = color;
	}
}
}
