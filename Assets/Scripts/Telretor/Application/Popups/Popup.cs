/*
 * Application-level popup type that adds nothing to its Telretor.Popups.Popup base.
 */
using Telretor.Entities;
using Telretor.Managers;

namespace Telretor.Application.Popups {
    public class Popup : Telretor.Popups.Popup {
    }
}
