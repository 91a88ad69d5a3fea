/*
 * Content subclass Content3_16 that declares no members beyond its base.
 */
using UnityEngine;


namespace Telretor.Application.Entities
{
    public class Content3_16 : Content
    {
    }
}
