/*
 * Decoration subclass Decoration12 that declares no members beyond its base.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Decoration12 : Decoration
    {

    }
}
