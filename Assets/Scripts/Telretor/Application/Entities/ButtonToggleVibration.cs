/*
 * Switch bound to the Vibration setting: it reports on while Vibration is Enabled and flips that
 * setting on click.
 */
using Telretor.Entities;

using Telretor.Application.Managers;

namespace Telretor.Application.Entities
{
public class ButtonToggleVibration : ButtonToggle
{
    protected override void OnStateChanged()
    {
        Vibration.ToggleState();
    }
    
    protected override bool GetState()
    {
        return Vibration.state == Vibration.State.Enabled;
    }
}
}
