/*
 * Road subclass Road2 that declares no members beyond its base.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Road2 : Road
    {

    }
}
