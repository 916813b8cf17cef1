/*
 * Comparison outcomes whose values follow the sign of a CompareTo result.
 */
namespace Norremex.Converters
{
    public enum Operator
    {
        GreaterThan = 1,
        Equal = 0,
        LessThan = -1,
        
    }

    
}
