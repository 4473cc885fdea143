/*
 * Shows one PetHistoryShow in five Text fields. The show setter may run before Start has looked up
 * the Text components, so updates wait for the _started flag, and Start refreshes once so a show
 * assigned earlier still appears.
 */
using UnityEngine;

using Model.Petwalk;
using Utils;

namespace UI.PetwalkUI
{
	public class HistoryRecord : MonoBehaviour
	{
		// Fields.
		public GameObject date;
		public GameObject type;
		public GameObject percent;
		public GameObject position;
		public GameObject kipps;

		private UnityEngine.UI.Text _date;
		private UnityEngine.UI.Text _type;
		private UnityEngine.UI.Text _percent;
		private UnityEngine.UI.Text _position;
		private UnityEngine.UI.Text _kipps;
		
		private bool _started;

		// Show.
		private PetHistoryShow _show;

		private void Start()
		{
			_date = date.GetComponent<UnityEngine.UI.Text>();
			_type = type.GetComponent<UnityEngine.UI.Text>();
			_percent = percent.GetComponent<UnityEngine.UI.Text>();
			_position = position.GetComponent<UnityEngine.UI.Text>();
			_kipps = kipps.GetComponent<UnityEngine.UI.Text>();

			_started = true;
			
			_updateFields();
		}
		
		// Show.
		public PetHistoryShow show
		{
			get
			{
				return _show;
			}

			set
			{
				_show = value;

				_updateFields();
			}
		}		

		// Helper method to update the fields.
		private void _updateFields()
		{
			// Without _started the Text references would still be null. A null show leaves the
			// previous text in place.
			if (_show != null && _started)
			{
				_date.text = _show.timestamp.ToString("dd/M/yyyy");
				_type.text = _show.type.ToString();
				// The cast truncates, so 87.9 shows as "87%".
				_percent.text = ((int)_show.score.percentage).ToString() + "%";
				_position.text = StringUtils.FormatPosition(_show.score.position);
				_kipps.text = _show.score.prize.ToString();
			}
		}
	}
}
