namespace Veldavex.Presentation.RealPlayer.Model
{
    /// <summary>
    /// Handler shape taking a sender and CommandArgs; internal, so only this assembly can use it.
    /// </summary>
    internal delegate void CommandDelegate(object sender, CommandArgs e);
}
