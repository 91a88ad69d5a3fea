/*
 * Store scene driven by state events. On the store state it activates, subscribes its children and
 * passes the camera point transform to OnStoreShowed. On the menu state it deactivates and
 * unsubscribes its children.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
public class StoreScene : Element
{
    public Node cameraPoint;
    public StoreBike storeBike;

    public override void Subscribe()
    {
        Events.StoreState += OnStoreState;
        Events.MenuState += OnMenuState;
    }

    protected void OnStoreState()
    {
        Activate();
        SubscribeChildren();

        Events.OnStoreShowed(cameraPoint.transform);
    }

    protected void OnMenuState()
    {
        Deactivate();
        UnsubscribeChildren();
    }
}
}
