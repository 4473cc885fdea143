/*
 * Parses one JSON show node into either an upcoming show, when the node has "startsAt", or a
 * running show with remaining time, duration, entrants, a nested next show and an optional
 * round-up. Which mode an instance is in is shown by whether _nextShow is set: running shows
 * always build one and upcoming shows never do. The remaining and startsIn getters read the clock
 * each call, so their values shrink over time without refreshing the data.
 */
using System;
using Utils;
using SimpleJSON;

namespace Model.Petwalk
{
	public class Show
	{
		private string _showId;		
		private ItemType _itemType;
		private TimeSpan _initialRemaining;
		private TimeSpan _duration;
		private int _entrantCount;
		private int _prizeFund;
		private Show _nextShow;
		private RoundUp _roundUp;
		private DateTime _startsAt;
		private DateTime _createTime;
		
		public TimeSpan remaining{ 
			get {
				// Upcoming shows have no next show, so they report zero remaining.
				if (_nextShow == null) {
					return TimeSpan.Zero;
				}
				
				// Elapsed time is measured from construction, plus one extra second; e.g. 60s
				// initial remaining read 10s after creation gives 60 - (10 + 1) = 49s.
				return _initialRemaining - (DateTime.Now - _createTime + new TimeSpan(0, 0, 1));
			} 
		}
			
		public string remainingString {
			get{ return DateUtils.formatTimeSpan(remaining); }
		}
		
		public TimeSpan startsIn {
			get{
				// Running shows report zero; for upcoming shows the value turns negative once
				// startsAt has passed.
				if (_nextShow != null) {
					return TimeSpan.Zero;
				}
				
				return _startsAt - DateTime.Now;
			}
		}
		
		public string startsInString {
			get{ return DateUtils.formatTimeSpan(startsIn); }
		}
		
		public bool hasRoundUp {
			get{ return _roundUp != null; }
		}
		
		public string showId {
			get{ return _showId; }
		}
		
		public int entrantCount {
			get{ return _entrantCount; }	
		}	
		
		public Show nextShow {
			get{ return _nextShow; }
		}
		
		public int prizeFund {
			get{ return _prizeFund; }
		}
		
		public ItemType itemType {
			get{ return _itemType; }
		}
		
		public RoundUp roundUp {
			get{ return _roundUp; }	
		}
		
		public Show(JSONNode data)
		{
			_showId = (string)data["showId"];
			_itemType = (ItemType)Enum.Parse(typeof(ItemType), Utils.StringUtils.Capitalize((string)data["type"]));
			_prizeFund = data["prizeFund"].AsInt;
			// The presence of "startsAt" alone decides which set of fields gets filled.
			if (data["startsAt"] != null) {				
				_startsAt = Utils.DateUtils.timestampToDateTime((string)data["startsAt"]);
				UnityEngine.Debug.Log(_itemType + " show starts at " + _startsAt.ToLongTimeString());
			}
			else {
				_initialRemaining = TimeSpan.FromSeconds(data["remaining"].AsInt);				
				_duration = TimeSpan.FromSeconds(data["duration"].AsInt);
				_entrantCount = data["entrants"].AsInt;
				// The next show is parsed recursively from its own node.
				_nextShow = new Show(data["nextShow"]);
				if (data["roundUp"] != null) {					
					_roundUp = new RoundUp(data["roundUp"].AsArray);	
				}
				_createTime = DateTime.Now;
				// The logged start time is creation time plus remaining minus duration; e.g. 300s
				// duration with 120s left means it began 180s before construction.
				UnityEngine.Debug.Log(_itemType + " show started at " + (_createTime + _initialRemaining - _duration).ToLongTimeString());
			}
			
		}
	}
}
