/*
 * Road subclass Road4 that declares no members beyond its base.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Road4 : Road
    {

    }
}
