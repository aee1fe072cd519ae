/*
 * Shop entry that converts to and from a string-keyed dictionary, so it can be stored or read as
 * serialized data. toDict writes exactly the keys that fromDict reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopItem {
	
	public string item_id { get; set; }
	public string item_type { get; set; }
	public string item_icon { get; set; }
	public string item_name { get; set; }
	public int item_number { get; set; }
    public string item_badge_text_id { get; set; }
	public string item_old_price { get; set; }
	public string inapp_id { get; set; }
	public bool consume { get; set; }

	/// <summary>
	/// Each key must be present and hold the exact type cast here. Otherwise indexing throws
	/// KeyNotFoundException or a cast throws InvalidCastException. item_number must be boxed as a
	/// long, because unboxing needs the exact type; it is then narrowed to int.
	/// </summary>
	public static ShopItem fromDict(Dictionary<string,object> info){
		return new ShopItem(){
            inapp_id = (string)info["inapp_id"],
            item_badge_text_id = (string)info["item_badge_text_id"],
            item_icon = (string)info["item_icon"],
            item_id = (string)info["item_id"],
            item_name = (string)info["item_name"],
            item_number = (int)(long)info["item_number"],
            item_old_price = (string)info["item_old_price"],
            item_type = (string)info["item_type"],
            consume = (bool)info["consume"]
        };
	}

	public Dictionary<string,object> toDict(){
		Dictionary<string,object> dict = new Dictionary<string,object>();
        dict.Add("inapp_id", inapp_id);
        dict.Add("item_badge_text_id", item_badge_text_id);
        dict.Add("item_icon", item_icon);
        dict.Add("item_id", item_id);
        dict.Add("item_name", item_name);
        // Stored as a long so that fromDict's (long) unboxing accepts it when the dictionary is
        // read back.
        dict.Add("item_number", (long)item_number);
        dict.Add("item_old_price", item_old_price);
        dict.Add("item_type", item_type);
        dict.Add("consume", consume);
        return dict;
	}
}
