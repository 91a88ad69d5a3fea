/*
 * Decoration subclass Decoration22 that declares no members beyond its base.
 */
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Decoration22 : Decoration
    {

    }
}
