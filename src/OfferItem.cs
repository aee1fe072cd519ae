/*
 * Describes a purchasable offer with up to six items and up to three trigger events, each event
 * paired with a chance value. Event names arrive as strings, and a static lookup table turns them
 * into eOfferEventType values.
 */
using UnityEngine;
using System.Collections.Generic;

public class OfferItem {

	public eOfferEventType event1_id { get; private set; }
	public int offer_chance1 { get; private set; }
	public eOfferEventType event2_id { get; private set; }
	public int offer_chance2 { get; private set; }
	public eOfferEventType event3_id { get; private set; }
	public int offer_chance3 { get; private set; }

	/// <summary>
	/// Slots start as event_null with chance 0, so a slot that setEvent never fills reads as having
	/// no event.
	/// </summary>
	public OfferItem () {
		event1_id = eOfferEventType.event_null;
		event2_id = eOfferEventType.event_null;
		event3_id = eOfferEventType.event_null;
	}

	public string offer_id { get; set; }
	public string offer_name { get; set; }
	public string inapp_id { get; set; }
	public string icon { get; set; }
	public string item1 { get; set; }
	public int item1_number { get; set; }
	public string item1_badge { get; set; }
	public string item2 { get; set; }
	public int item2_number { get; set; }
	public string item2_badge { get; set; }
	public string item3 { get; set; }
	public int item3_number { get; set; }
	public string item3_badge { get; set; }
	public string item4 { get; set; }
	public int item4_number { get; set; }
	public string item4_badge { get; set; }
	public string item5 { get; set; }
	public int item5_number { get; set; }
	public string item5_badge { get; set; }
	public string item6 { get; set; }
	public int item6_number { get; set; }
	public string item6_badge { get; set; }

	/// <summary>
	/// Each slot is filled on its own, and a null or unknown name leaves that slot's event and
	/// chance as they were. For example, setEvent("event_no_lifes", 30, null, 5, "bad", 50) sets
	/// slot 1 to event_no_lifes with chance 30 and leaves slots 2 and 3 unchanged.
	/// </summary>
	public void setEvent(string t1, int c1, string t2, int c2, string t3, int c3){
		if (t1 != null && eventTypeStrToEnum.ContainsKey(t1)) {
			event1_id = eventTypeStrToEnum[t1];
			offer_chance1 = c1;
		}

		if (t2 != null && eventTypeStrToEnum.ContainsKey(t2)) {
			event2_id = eventTypeStrToEnum[t2];
			offer_chance2 = c2;
		}

		if (t3 != null && eventTypeStrToEnum.ContainsKey(t3)) {
			event3_id = eventTypeStrToEnum[t3];
			offer_chance3 = c3;
		}
	}
		

	/// <summary>
	/// An empty name maps to event_null, so passing string.Empty resets a slot's event but still
	/// stores its chance. This static initializer runs before any instance exists, so the table is
	/// ready when setEvent uses it.
	/// </summary>
	private static Dictionary<string, eOfferEventType>  eventTypeStrToEnum = new Dictionary<string, eOfferEventType> {
		{string.Empty, eOfferEventType.event_null},
		{"event_no_lifes", eOfferEventType.event_no_lifes},
		{"event_game_start", eOfferEventType.event_game_start},
		{"event_no_energy", eOfferEventType.event_no_energy},
		{"event_offer_tap", eOfferEventType.event_offer_tap},
		{"event_stage_fail", eOfferEventType.event_stage_fail},
		{"event_win_tip", eOfferEventType.event_win_tip},
		{"event_win_buf", eOfferEventType.event_win_buf},
		{"event_5_minutes", eOfferEventType.event_5_minutes},
		{"event_10_minutes", eOfferEventType.event_10_minutes},
		{"event_15_minutes", eOfferEventType.event_15_minutes},
		{"event_20_minutes", eOfferEventType.event_20_minutes},
		{"event_30_minutes", eOfferEventType.event_30_minutes},
		{"event_60_minutes", eOfferEventType.event_60_minutes},
		{"event_90_minutes", eOfferEventType.event_90_minutes},
		{"event_120_minutes", eOfferEventType.event_120_minutes},
		{"event_visit_shop", eOfferEventType.event_visit_shop},
		{"event_back_to_map", eOfferEventType.event_back_to_map},
		{"event_2_session", eOfferEventType.event_2_session},
		{"event_2_day", eOfferEventType.event_2_day},
		{"event_3_day", eOfferEventType.event_3_day}
        };

}
