/*
 * GenerationItem subclass with no members; the Decoration variants derive from it.
 */
using UnityEngine;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class Decoration : GenerationItem
    {

    }
}
