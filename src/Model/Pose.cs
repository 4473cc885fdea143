/*
 * Holds a pet pose taken from JSON or from a moves shop item, keeping speed within 0.1 to 5.1 and
 * converting it to and from a whole percent of the maximum for JSON.
 */
using System;
using SimpleJSON;

namespace Model
{
	[Serializable]
	public class Pose
	{
		public static float MINIMUM_SPEED = 0.1f;
		public static float MAXIMUM_SPEED = 5.1f;
		                    		
		private string _itemId;		
		private string _name;		
		private float _speed;
		
		public float speed { 
			get{ return _speed; }
			// Out-of-range values are ignored, leaving the old speed in place.
			set{ if ( (value >= MINIMUM_SPEED) && (value <= MAXIMUM_SPEED) ) _speed = value; }
		}
		
		public int speedPercent { 
			get{ 
				// Truncates, e.g. speed 1.0 gives 100 * 1.0 / 5.1 = 19.6, reported as 19.
				var speedPercent = (int)( 100 * _speed / MAXIMUM_SPEED );
				if (speedPercent < 1) speedPercent = 1;
				if (speedPercent > 100) speedPercent = 100;
				return speedPercent; 
			}				
		}		

		public string name { get{ return _name; } }
		
		public string animation { get{ return _itemId; } }
		
		public string sprite { get{ return _itemId; } }
		
		public Pose(JSONNode data)
		{
			_itemId = (string)data["itemId"];
			_name = (string)data["name"];
			// Percent 50 becomes 2.55; percent 0 gives 0, raised to the 0.1 minimum.
			_speed = data["speed"].AsInt * MAXIMUM_SPEED / 100f;
			if (_speed < MINIMUM_SPEED) _speed = MINIMUM_SPEED;
			if (_speed > MAXIMUM_SPEED) _speed = MAXIMUM_SPEED;
		}

		public Pose (Model.Shops.MovesItem item)
		{
			_itemId = item.itemId;
			_name = item.name;
			_speed = 1.0f;
		}
		
		public JSONNode toJson()
		{
			var poseJson = new JSONClass();
			
			poseJson.Add("itemId", _itemId);
			poseJson.Add("name", _name);
			poseJson.Add("speed", new JSONData(speedPercent));
			
			return poseJson;
		}	
	}
}
