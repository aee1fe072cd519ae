/*
 * Plain data record for one stage: its condition and task objects plus its settings, such as
 * question count and difficulty, time, category, allowed mistakes, icons, gift and coefficients.
 */
using UnityEngine;

public class Level {

	public Condition condition{get;set;}
	public Task task{get;set;}
	public int stage_number{ get; set; }
	public string greeting_text{ get; set; }
	public int mode_id{ get; set; }
	public int questions_number{ get; set; }
	public int questions_difficulty{ get; set; }
	public int time_sec{ get; set; }
	public string category_id{ get; set; }
	public int misstakes_number{ get; set; }
	public string icon_id{ get; set; }
	public string badge_id{ get; set; }
	public int answers_number{ get; set; }
	public string stage_gift_id{ get; set; }
	public int stage_gift_amount{ get; set; }
	public int stage_xp_koef{ get; set; }
	public int level_koef{ get; set; }
	public int stage_timer{ get; set; }
	public int first_try_koef{ get; set; }
}
