/*
 * Content subclass Content4_8 that declares no members beyond its base.
 */
using UnityEngine;


namespace Telretor.Application.Entities
{
    public class Content4_8 : Content
    {
    }
}
