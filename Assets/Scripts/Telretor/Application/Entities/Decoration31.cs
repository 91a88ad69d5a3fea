/*
 * Decoration subclass Decoration31 that declares no members beyond its base.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Decoration31 : Decoration
    {

    }
}
