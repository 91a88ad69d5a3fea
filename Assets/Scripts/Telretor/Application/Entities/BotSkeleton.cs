/*
 * Hooks the character's stateStart event to an overridable method, attached in Subscribe and
 * removed in Unsubscribe alongside the base handlers.
 */
namespace Telretor.Application.Entities
{
    public class BotSkeleton : Skeleton
    {
        public override void Subscribe()
        {
            base.Subscribe();
            character.stateStart += OnCharacterStateStart;
        }

        public override void Unsubscribe()
        {
            base.Unsubscribe();
            character.stateStart -= OnCharacterStateStart;
        }

        /// <summary>
        /// Does nothing here; subclasses override it to react each time stateStart fires.
        /// </summary>
        protected virtual void OnCharacterStateStart() { }
    }
}
