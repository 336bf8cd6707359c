/*
 * Display contract: show, hide, label text, step, and maximum/value taking -1 defaults.
 */
namespace LorreLor.DisconnectedSystem.Helper
{
    public interface IAnzeigeModul
    {
        void show();
        void hide();
        void label(string text);
        int maximum(int value = -1);
        void performstep();
        int value(int newvalue = -1);
    }
}
