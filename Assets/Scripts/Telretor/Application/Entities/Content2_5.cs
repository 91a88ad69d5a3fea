/*
 * Content subclass Content2_5 that declares no members beyond its base.
 */
using UnityEngine;


namespace Telretor.Application.Entities
{
    public class Content2_5 : Content
    {
    }
}
