/*
 * Three gender values: Male, Female and Unisex.
 */
namespace BRARIVEL.FaceGuess.Systems
{
    public enum Gender
    {
        Male,
        Female,
        Unisex
    }
}
