/*
 * Builds a stage task from a type string and an amount string. A static table resolves the type,
 * and the amount is kept either as a category name or as a number.
 */
using System.Collections.Generic;

public class Task{

	private static Dictionary<string, eTaskType> typeStrToEnum;

	static Task () {
		typeStrToEnum = new Dictionary<string, eTaskType>{ 
			{ "str_task_time", eTaskType.TaskTypeTime },
			{ "str_task_misstakes", eTaskType.TaskTypeMisstakes },
			{ "str_task_question_number", eTaskType.TaskTypeQuestionNumber },
			{ "str_task_question_difficulty", eTaskType.TaskTypeQuestionDif },
			{ "str_task_category", eTaskType.TaskTypeCategory }
		}; 
	}

	public eTaskType type;

	public Task(string _stage_task, string _stage_task_amount){ 
		stage_task = _stage_task;
		// Unknown type strings fall back to TaskTypeQuestionNumber instead of throwing.
		if(typeStrToEnum.ContainsKey(stage_task))
			type = typeStrToEnum[stage_task];
		else
			type = eTaskType.TaskTypeQuestionNumber;

		switch(type){
		case eTaskType.TaskTypeCategory:
			category = _stage_task_amount;
			break;
		default:
			// int.Parse throws FormatException on non-numeric text. For example, ("str_task_time",
			// "60") gives TaskTypeTime with count 60.
			count = int.Parse(_stage_task_amount);
			break;
		}
	}

	public string stage_task { get; set; }
	public string category { get; set; }
	public int count { get; set; }
	public int color_id{ get; set; }
	public string color_str{ get; set; }
}
