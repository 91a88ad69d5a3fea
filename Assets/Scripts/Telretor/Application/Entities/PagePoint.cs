/*
 * A page-indicator dot whose checkmark is switched off whenever it is created from the pool and is
 * then set by SetCheckmark.
 */
namespace Telretor.Application.Entities
{
    using Telretor.Entities;


    public class PagePoint : Node, IPoolable 
    {
        public Node checkmark;

        protected override void OnCreate()
        {
            SetCheckmark(false);
        }

        public void SetCheckmark(bool enabled)
        {
            if (enabled)
            {
                checkmark.Activate();
                return;
            }

            checkmark.Deactivate();
        }

    }

}
