using UnityEngine;
using System.Collections;

namespace UI {
	/*
	 * Abstract class DragReturn
	 * 
	 * Represents an object that can be dragged by the mouse and returns to its home
	 * once finished. Unity have some conflicting requirements for their event
	 * handler functions (like 'OnMouseDown') to exist in the object to function so
	 * the implementing class needs to have those functions which shouldn't call
	 * 'DragReturn.OnMouseDone()' and so on.
	 * 
	 * The on/off mouse events are implemented to suit the DanceHero project but the 
	 * function could be useful anywhere that needs the 'drag-to-place' functionality.
	 */
	public abstract class DragReturn : MonoBehaviour {
		
		// Optional GameObject for the home position, if left empty the current position 'Vector3.zero' is used
		public GameObject alignWith;
		
		// Speed the object moves at when returning home
		public float returnSpeed = 25f;
		
		private Vector3 _screenPoint;
		private Vector3 _offset;

		private bool _dragging = false;
		private bool _finishing = false;
		private bool _finished = true;
		
		private Sprite _sprite;
		
		protected abstract void complete();

		public bool dragging {
			get { return _dragging; }
		}
		
		public bool finished {
			get { return _finished; }
		}
		
		private void Start() {
			start();
		}
		
		private void OnMouseDown () {
			onMouseDown();
		}
		
		private void OnMouseDrag() {
			onMouseDrag();
		}
		
		private void OnMouseUp() {
			onMouseUp();
		}
		
		// Entry points for inherited classes
		// =============================================================
		
		protected void start() {
			// Throws here if the object has no SpriteRenderer.
			_sprite = gameObject.GetComponent<SpriteRenderer>().sprite; // Assuming there is a sprite renderer
			if (alignWith != null) {
				gameObject.transform.position = alignWith.transform.position;
			}
		}

		public Sprite sprite {
			get { return _sprite; }
			set { 
				_sprite = value;
				gameObject.GetComponent<SpriteRenderer>().sprite = _sprite;
			}
		}
		
		// Standard functions moved to functions
		// =============================================================
		
		protected void onMouseDown() {
			// A new drag only starts once the last one has fully returned home.
			if (_finished) {
				_dragging = true;
				_finished = false;
				_screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
				// Keeps the grab point under the cursor instead of snapping the object's centre to
				// it.
				_offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _screenPoint.z));
			}
		}
	
		protected void onMouseDrag() {
			if (!_finished && !_finishing) {
				Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, _screenPoint.z);
				Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + _offset;
				this.transform.position = curPosition;
			}
		}
		
		protected void onMouseUp() {
			finishDrag();
		}
		
		// Public methods to reset or finish the drag
		// =============================================================
		
		public void resetDrag() {
			_dragging = false;
			_finishing = false;
			transform.position = new Vector3(0,0,0);
			_endDrag();
		}
		
		public void finishDrag() {
			if (!_finished) {
				// Runs the return as a coroutine so it moves over several frames.
				StartCoroutine(dragReturn());
			}
		}
		
		private IEnumerator dragReturn() {
			_dragging = false;
			_finishing = true;
			
			// Step is fixed from the frame the drag ends, so the return speed does not follow
			// later frame times.
			float step = returnSpeed * Time.deltaTime;

			// Home is the screen point saved at mouse down, turned back into world space.
			Vector3 homePosition = Camera.main.ScreenToWorldPoint(_screenPoint);
			while (Vector3.Distance(transform.position, homePosition) > 0.00001f) {
				transform.position = Vector3.MoveTowards(transform.position, homePosition, step);
				yield return null;
			}	
			
			_endDrag();
			_finishing = false;
		}
		
		/// <summary>
		/// complete runs before _finished is set, so inside complete the object still reads as
		/// unfinished.
		/// </summary>
		private void _endDrag() {
			complete();
			_finished = true;
		}
		
		// Protected functions to grow and shrink the object
		// =============================================================
		
		protected void grow(float scale) {
			transform.localScale = new Vector3(scale, scale, 1);
		}
		
		protected void shrink() {
			transform.localScale = new Vector3(1, 1, 1);
		}
	}
}
