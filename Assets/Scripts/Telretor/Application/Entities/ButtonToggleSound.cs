/*
 * Switch bound to the Sound setting: it reports on while Sound is Enabled and flips that setting
 * on click.
 */
using Telretor.Entities;
using Telretor.Application.Managers;

namespace Telretor.Application.Entities
{
public class ButtonToggleSound : ButtonToggle
{
    protected override void OnStateChanged()
    {
        Sound.ToggleState();
    }

    protected override bool GetState()
    {
        return Sound.state == Sound.State.Enabled;
    }
}
}
