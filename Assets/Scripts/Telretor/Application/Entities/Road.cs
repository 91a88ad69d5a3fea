/*
 * GenerationItem subclass with no members, serving as the base for the Road variants.
 */
using UnityEngine;
using Telretor.Application;
using Telretor.Entities;
using Telretor.Application.Entities;

namespace Telretor.Application.Entities
{
    public class Road : GenerationItem
    {

    }
}
