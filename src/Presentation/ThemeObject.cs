/*
 * Four kinds of UI element: button, its label, notification, pay button.
 */
namespace BRARIVEL.FaceGuess.Presentation
{
    public enum ThemeObject
    {
        Button,
        ButtonLabel,
        Notification,
        PayButton
    }
}
