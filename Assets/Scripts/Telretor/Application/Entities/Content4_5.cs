/*
 * Content subclass Content4_5 that declares no members beyond its base.
 */
using UnityEngine;


namespace Telretor.Application.Entities
{
    public class Content4_5 : Content
    {
    }
}
