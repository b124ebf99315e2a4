/*
 * Names three evaluation choices with fixed values: exit, continue, register.
 */
namespace BusinessBook
{
    internal enum EvaluationChoice
    {
        Exit = 0,
        ContinueEvaluation = 1,
        RegisterNow = 2
    }
}
