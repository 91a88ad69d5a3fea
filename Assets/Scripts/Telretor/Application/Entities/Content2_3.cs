/*
 * Content subclass Content2_3 that declares no members beyond its base.
 */
using UnityEngine;


namespace Telretor.Application.Entities
{
    public class Content2_3 : Content
    {
    }
}
