using UnityEngine;
using System.Collections.Generic;

using UI.PCC.Looks;

namespace UI
{
	/**
	 * A 2D view of a pet.
	 * 
	 * A Pet can take 5 distinct view angles; front, 3/4, side, 3/4 back and back. Each
	 * has a dedicated component to set the view state. This component takes an angle
	 * in degrees, and sets, hides and scales the sub components appropriately.
	 */
	public class PetView : MonoBehaviour
	{		
		// View angle
		public float viewAngle;
		private PetViewPoint _lastViewPoint;
		private float _lastViewAngle;

		// View alpha
		public float viewAlpha = 1.0f;
		private float _lastAlpha;

		// Child objects.
		public GameObject front;
		public GameObject quarter;
		public GameObject side;
		public GameObject three;
		public GameObject back;

		// Child components.
		private List<LookView> _lookViews;
		private List<PetSpriteLoader> _loaders;

		// Temporary for testing.
		private bool _testing;
		private float _testAngle;

		// The pet.
		private Model.Pet _pet;

		// Reverse / normal scales.
		private Vector3 _normal = new Vector3(1, 1, 1);
		private Vector3 _reverse = new Vector3(-1, 1, 1);
		
		/// <summary>
		/// Each child is switched on and off once so its components run Awake before the first view
		/// change; afterwards only the front view is left active.
		/// </summary>
		private void Start()
		{
			// You have to "deactivate" and "activate" a child object to have it fire Awake. lol.
			quarter.SetActive(true);
			side.SetActive(true);
			three.SetActive(true);
			back.SetActive(true);
			
			quarter.SetActive(false);
			side.SetActive(false);
			three.SetActive(false);
			back.SetActive(false);
		}

		/// <summary>
		/// The lists are rebuilt on every enable in the fixed order front, quarter, side, three,
		/// back, and are null until the first enable, which the pet and outfit setters check for.
		/// </summary>
		private void OnEnable()
		{
			// Cache child LookView and PetSpriteLoader.
			GameObject[] views = { front, quarter, side, three, back };
			_lookViews = new List<LookView>();
			_loaders = new List<PetSpriteLoader>();
			
			foreach (GameObject view in views)
			{
				_lookViews.Add(view.GetComponent("LookView") as LookView);
				_loaders.Add(view.GetComponent("PetSpriteLoader") as PetSpriteLoader);
			}

			// Update alpha.
			_updateAlpha(viewAlpha);
		}

		private void Update()
		{
			// If we're testing, ignore.
			if (_testing)
			{
				return;
			}
		
			// If the view angle has changed, retreive the new view point.
			if (viewAngle != _lastViewAngle)
			{
				PetViewPoint viewPoint = _viewPointForAngle(viewAngle);

				// If the view angle has changed, update the view point.
				if (_lastViewPoint != viewPoint)
				{
					_updateViewPoint(viewPoint);
					_lastViewPoint = viewPoint;
				}
			
				// Update to the last view angle.
				_lastViewAngle = viewAngle;
			}

			// If the alpha has changed.
			if ((int)(_lastAlpha * 100) != (int)(viewAlpha * 100))
			{
				// Set the alphas.
				_updateAlpha(viewAlpha);
				_lastAlpha = viewAlpha;
			}
		}

		/// <summary>
		/// Stops Update from driving the view for good and steps a private angle by 45 degrees per
		/// call, cycling through all eight view points.
		/// </summary>
		public void rotate()
		{
			_testing = true;

			// Increment the test angle by 45 degrees.
			_testAngle += 45.0f;
			PetViewPoint viewPoint = _viewPointForAngle(_testAngle);
			
			// Set the angles.
			_updateViewPoint(viewPoint);
			
			// Set the alphas.
			_updateAlpha(1.0f);
		}		
				
		// Pet to model.
		public Model.Pet pet
		{
			get
			{
				return _pet;
			}
			
			// Loaders are absent until OnEnable, so a pet set earlier is stored but not pushed to
			// the children until set again.
			set
			{
				_pet = value;


				if (_loaders != null)
				{				
					foreach (PetSpriteLoader loader in _loaders)
					{
						loader.pet = _pet;
					}
				}
			}
		}		
		
		// Outfit to set.
		public Model.Outfit outfit
		{
			// Only the currently active child gets the outfit, so _updateViewPoint reapplies it
			// after each view switch.
			set
			{
				if (_lookViews != null)
				{
					GameObject[] views = { front, quarter, side, three, back };
					
					foreach (GameObject view in views)
					{
						if (view.activeSelf)
						{
							LookView lookView = view.GetComponent("LookView") as LookView;
							lookView.outfit = value;
						}
					}
				}
			}
		}

		// Update the view point.
		private void _updateViewPoint(PetViewPoint viewPoint)
		{
			// Enable and disable the view points.
			front.SetActive(viewPoint == PetViewPoint.Front);
			quarter.SetActive(viewPoint == PetViewPoint.Quarter || viewPoint == PetViewPoint.QuarterReverse);
			side.SetActive(viewPoint == PetViewPoint.Side || viewPoint == PetViewPoint.SideReverse);
			three.SetActive(viewPoint == PetViewPoint.Three || viewPoint == PetViewPoint.ThreeReverse);
			back.SetActive(viewPoint == PetViewPoint.Back);

			// Flip the views appropriately.
			if (viewPoint > PetViewPoint.Back)
			{
				quarter.transform.localScale = _reverse;
				side.transform.localScale = _reverse;
				three.transform.localScale = _reverse;
			}
			else
			{
				quarter.transform.localScale = _normal;
				side.transform.localScale = _normal;
				three.transform.localScale = _normal;
			}

			// Update the outfit, from the petwalk entrant when in petwalk.
			if (Application.loadedLevelName == "Petwalk")
			{
				outfit = Model.Petwalk.Petwalk.Instance.entrant.outfit;
			}
			else
			{
				outfit = Model.User.Instance.pet.outfit;
			}
		}

		// Work out the view point for a given angle.
		private PetViewPoint _viewPointForAngle(float angle)
		{
			// Adding 360 keeps angles down to -360 non-negative and 22.5 centres each 45 degree
			// sector on its view point, so 0 gives index 0, 44 gives (426.5/45)=9 % 8 = 1, and -90
			// gives (292.5/45)=6.
			int index = (int)((angle + 360.0f + 22.5f) / 45.0f) % 8;
			return (PetViewPoint)index;
		}
		
		// Update the alphas of the sub components.
		private void _updateAlpha(float a)
		{
			foreach (LookView lookView in _lookViews)
			{
				lookView.alpha = a;
			}
			
			foreach (PetSpriteLoader loader in _loaders)
			{
				loader.alpha = a;
			}
		}
	}
}
