/*
 * Content subclass Content4_10 that declares no members beyond its base.
 */
using UnityEngine;


namespace Telretor.Application.Entities
{
    public class Content4_10 : Content
    {    
    }
}
