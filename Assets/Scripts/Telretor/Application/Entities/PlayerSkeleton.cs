/*
 * Player-specific skeleton type that adds nothing to Skeleton itself.
 */
#pragma warning disable IDE0005
namespace Telretor.Application.Entities
{

public class PlayerSkeleton : Skeleton
{

}

}
