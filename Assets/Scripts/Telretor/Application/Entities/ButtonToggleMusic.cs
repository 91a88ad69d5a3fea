/*
 * Switch bound to the Music setting: it reports on while Music is Enabled and flips that setting
 * on click.
 */
using Telretor.Entities;
using Telretor.Application.Managers;

namespace Telretor.Application.Entities
{
public class ButtonToggleMusic : ButtonToggle
{
    protected override void OnStateChanged()
    {
        Music.ToggleState();
    }

    protected override bool GetState()
    {
        return Music.state == Music.State.Enabled;
    }
}
}
