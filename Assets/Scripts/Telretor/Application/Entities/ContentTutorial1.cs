/*
 * Content subclass ContentTutorial1 that declares no members beyond its base.
 */
using UnityEngine;


namespace Telretor.Application.Entities
{
    public class ContentTutorial1 : Content
    {
    }
}
