/*
 * Ground is a Node subclass that declares no members of its own.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Ground : Telretor.Entities.Node
    {
    }
}
