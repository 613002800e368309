/*
 * Defines hero data assets and composes random heroes from them. HeroPart and HeroPart_Hairs are
 * sprite-and-offset assets tagged with a gender, and HeroHolder wraps a Hero so it can be saved as
 * an asset. HeroesDatabase keeps the list of holders. GenerateHero takes or picks a gender, then
 * draws each part separately, so one generated hero can mix parts from several source heroes.
 * Every draw rebuilds the pool from GameController.Instance.unlockedHeroes, which holds indexes
 * into the heroes list, and samples that pool with up to 1000 random tries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BRARIVEL.FaceGuess.Systems
{
    /// <summary>
    /// A generated hero has only gender and the five parts set. displayName stays empty,
    /// headPreview null, backgroundColor cyan and clothesVariations empty.
    /// </summary>
    [Serializable]
    public class Hero
    {
        public string displayName = string.Empty;
        
        public Gender gender;
        
        public HeroPart_Hairs hairs;
        public HeroPart body;
        public HeroPart eyes;
        public HeroPart mouth;
        public HeroPart clothes;
        /// <summary>
        /// Extra outfits that GetRandomClothes can return in place of clothes, each with the same
        /// odds as the base outfit.
        /// </summary>
        public List<HeroPart> clothesVariations = new List<HeroPart>();
        
        public Sprite headPreview;
        
        public Color backgroundColor = Color.cyan;
    }

    [CreateAssetMenu(fileName = "Hero", menuName = "BRARIVEL/New hero", order = 0)]
    public class HeroHolder : ScriptableObject
    {
        public Hero hero;
    }
    
    /// <summary>
    /// The gender tag is what the random part pickers filter on, and Unisex matches either gender.
    /// </summary>
    [CreateAssetMenu(fileName = "HeroPart.asset", menuName = "BRARIVEL/Create hero part", order = 0)]
    public class HeroPart : ScriptableObject
    {
        public Gender gender;
        public Sprite sprite;
        public Vector2 offset;
    }
    
    /// <summary>
    /// Back and front hair sprites each have their own offset but are always picked together as one
    /// unit.
    /// </summary>
    [CreateAssetMenu(fileName = "HeroPart_Hairs.asset", menuName = "BRARIVEL/Create hero part - hairs", order = 1)]
    public class HeroPart_Hairs : ScriptableObject
    {
        public Gender gender;
        public Sprite hairsBack, hairsFront;
        public Vector2 hairsBackOffset, hairsFrontOffset;
    }
    
    public class HeroesDatabase : MonoBehaviour
    {
        public List<HeroHolder> heroes = new List<HeroHolder>();

        #region Generating random hero
        /// <summary>
        /// Unlike the part pickers, this matches only the hero's own gender, with no Unisex case.
        /// </summary>
        private Hero GetRandomHero(Gender gender)
        {
            List<Hero> unlocked = new List<Hero>();
            
            // Each entry is an index into heroes, and an index outside the list throws. A
            // duplicated index makes that hero twice as likely to be drawn.
            foreach (int idx in GameController.Instance.unlockedHeroes){
                unlocked.Add(heroes[idx].hero);
            }

            // This is rejection sampling. If 1 hero in 10 matches, the chance that all 1000 tries
            // miss is 0.9^1000, which is far below any practical level. If none match, all 1000
            // tries run before the fallback.
            for (int i = 0; i < 1000; ++i)
            {
                // The integer overload of Random.Range excludes the maximum, so indexes run from 0
                // to Count-1. An empty pool gives Range(0,0), which is 0, and unlocked[0] then
                // throws.
                int idx     = UnityEngine.Random.Range(0, unlocked.Count);
                Hero hero   = unlocked[idx];
                
                if (hero.gender == gender) return hero;
            }

            Debug.LogError("Couldn't get random hero that matches your gender!");
            // The fallback returns the first unlocked hero whatever its gender, so the caller may
            // get a mismatch.
            return unlocked[0];
        }
        
        private HeroPart_Hairs GetRandomHairs(Gender gender)
        {
            List<Hero> unlocked = new List<Hero>();
            
            foreach (int idx in GameController.Instance.unlockedHeroes){
                unlocked.Add(heroes[idx].hero);
            }
            
            for (int i = 0; i < 1000; ++i)
            {
                int idx     = UnityEngine.Random.Range(0, unlocked.Count);
                Hero hero   = unlocked[idx];
                
                // Unisex hair counts as a match for either gender.
                if (hero.hairs.gender == gender || hero.hairs.gender == Gender.Unisex) return hero.hairs;
            }
            
            Debug.LogError("Couldn't get random hero that matches your gender!");
            return unlocked[0].hairs;
        }
        
        private HeroPart GetRandomBody(Gender gender)
        {
            List<Hero> unlocked = new List<Hero>();
            
            foreach (int idx in GameController.Instance.unlockedHeroes){
                unlocked.Add(heroes[idx].hero);
            }
            
            for (int i = 0; i < 1000; ++i)
            {
                int idx     = UnityEngine.Random.Range(0, unlocked.Count);
                Hero hero   = unlocked[idx];
                
                if (hero.body.gender == gender || hero.body.gender == Gender.Unisex) return hero.body;
            }
            
            Debug.LogError("Couldn't get random hero that matches your gender!");
            return unlocked[0].body;
        }
        
        private HeroPart GetRandomClothes(Gender gender)
        {
            List<Hero> unlocked = new List<Hero>();
            
            foreach (int idx in GameController.Instance.unlockedHeroes){
                unlocked.Add(heroes[idx].hero);
            }
            
            for (int i = 0; i < 1000; ++i)
            {
                int idx     = UnityEngine.Random.Range(0, unlocked.Count);
                Hero hero   = unlocked[idx];
                
                // Only the base outfit's gender tag is tested. The variation picked below is not
                // checked against the gender.
                if (hero.clothes.gender == gender || hero.clothes.gender == Gender.Unisex) 
                {
                    if (hero.clothesVariations.Count > 0)
                    {
                        // Range(0, Count+1) gives Count+1 equally likely outcomes, where 0 means
                        // the base clothes and v means clothesVariations[v-1]. With 2 variations,
                        // v is 0, 1 or 2, each with odds of one in three.
                        int v = UnityEngine.Random.Range(0, hero.clothesVariations.Count + 1);
                        if (v == 0) return hero.clothes;
                        return hero.clothesVariations[v-1];
                    }
                    
                    return hero.clothes;
                }
            }
            
            Debug.LogError("Couldn't get random hero that matches your gender!");
            return unlocked[0].clothes;
        }
        
        private HeroPart GetRandomEyes(Gender gender)
        {
            List<Hero> unlocked = new List<Hero>();
            
            foreach (int idx in GameController.Instance.unlockedHeroes){
                unlocked.Add(heroes[idx].hero);
            }
            
            for (int i = 0; i < 1000; ++i)
            {
                int idx     = UnityEngine.Random.Range(0, unlocked.Count);
                Hero hero   = unlocked[idx];
                
                if (hero.eyes.gender == gender || hero.eyes.gender == Gender.Unisex) return hero.eyes;
            }
            
            Debug.LogError("Couldn't get random hero that matches your gender!");
            return unlocked[0].eyes;
        }
        
        private HeroPart GetRandomMouth(Gender gender)
        {
            List<Hero> unlocked = new List<Hero>();
            
            foreach (int idx in GameController.Instance.unlockedHeroes){
                unlocked.Add(heroes[idx].hero);
            }
            
            for (int i = 0; i < 1000; ++i)
            {
                int idx     = UnityEngine.Random.Range(0, unlocked.Count);
                Hero hero   = unlocked[idx];
                
                if (hero.mouth.gender == gender || hero.mouth.gender == Gender.Unisex) return hero.mouth;
            }
            
            Debug.LogError("Couldn't get random hero that matches your gender!");
            return unlocked[0].mouth;
        }
        
        /// <summary>
        /// Makes a single draw with no gender filter, and an empty pool throws.
        /// </summary>
        public Color GetRandomBackgroundColor()
        {
            List<Hero> unlocked = new List<Hero>();
            
            foreach (int idx in GameController.Instance.unlockedHeroes){
                unlocked.Add(heroes[idx].hero);
            }
            
            int i = UnityEngine.Random.Range(0, unlocked.Count);
            return unlocked[i].backgroundColor;
        }
        
        #endregion
        public Hero GenerateHero()
        {
            // Range(0,100) returns 0 to 99, so 50 to 99 gives Male and 0 to 49 gives Female, even
            // odds.
            return GenerateHero(UnityEngine.Random.Range(0,100) >= 50 ? Gender.Male : Gender.Female);
        }
        
        /// <summary>
        /// Each part call rebuilds the unlocked pool and draws on its own, so hairs, body and
        /// clothes may come from three different heroes.
        /// </summary>
        public Hero GenerateHero(Gender gender)
        {
            Hero hero = new Hero();
                    
            hero.gender     = gender;
            hero.hairs      = GetRandomHairs(hero.gender);
            hero.body       = GetRandomBody(hero.gender);
            hero.clothes    = GetRandomClothes(hero.gender);
            hero.eyes       = GetRandomEyes(hero.gender);
            hero.mouth      = GetRandomMouth(hero.gender);

            return hero;
        }
    }
}
