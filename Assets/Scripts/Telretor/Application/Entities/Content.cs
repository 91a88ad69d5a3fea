/*
 * Marks generation items as content and adds nothing to GenerationItem.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Content : GenerationItem
    {

    }
}
