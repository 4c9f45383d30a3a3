/*
 * Abstract base for website localization that adds a section of home-page server texts to
 * LngBaseService.
 */
using MelnoLia.CosmosDb.Model.Lng;
using System.ComponentModel.DataAnnotations.Schema;
using LorlaRa.Shared.Localization.SectionsServer;

namespace LorlaRa.Shared.Localization;

public abstract class LngWebsiteBaseService : LngBaseService
{
   public HomeSectionServer HomeServer = new();
}
