/*
 * Values are char codes: 'C' is 67 and 'U' is 85.
 */
namespace SymeMex.Models
{
    public enum StatType
    {
        Completed = 'C',
        Uploaded = 'U'
    }
}
