// A character's grade (VPlayerUnit.GetGrade(): its stars, from one to five).
public enum eCharGrade
{
    GRADE_1 = 1,
    GRADE_2 = 2,
    GRADE_3 = 3,
    GRADE_4 = 4,
    GRADE_5 = 5,
}
