/*
 * Road subclass Road1 that declares no members beyond its base.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Road1 : Road
    {
        
    }
}
