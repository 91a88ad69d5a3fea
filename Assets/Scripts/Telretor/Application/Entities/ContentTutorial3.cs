/*
 * Content subclass ContentTutorial3 that declares no members beyond its base.
 */
using UnityEngine;


namespace Telretor.Application.Entities
{
    public class ContentTutorial3 : Content
    {
    }
}
