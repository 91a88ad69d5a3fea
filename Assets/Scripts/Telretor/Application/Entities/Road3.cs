/*
 * Road subclass Road3 that declares no members beyond its base.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Road3 : Road
    {

    }
}
