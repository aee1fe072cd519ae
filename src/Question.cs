/// <summary>
/// Holds one quiz question: Russian and English text, an integer answer, three integer variants, a
/// category and a difficulty.
/// </summary>
public class Question
{

    public string questionId { get; set; }
    public string question_ru { get; set; }
    public string question_en { get; set; }
    public int answer { get; set; }
    public int var1 { get; set; }
    public int var2 { get; set; }
    public int var3 { get; set; }
    public string category_id { get; set; }
    public int difficulty { get; set; }

    public Question(){}
}
