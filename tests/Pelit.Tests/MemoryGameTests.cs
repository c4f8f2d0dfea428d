/*
 * Tests for the two-player memory game. They drive a GameRun with scripted clicks, touches, key
 * presses and waits, then check the list of shown objects and the lines collected in Printed. Deal
 * picks the card set and count so that a game starts with eight face-down cards. Cards, InTurn and
 * Highlight pick out the cards, the turn label and the single highlight position. PlayTurn is a
 * simple player whose two collections, faces seen by card index and found indices, are kept by the
 * caller across calls, so the caller must clear both when a new deal starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Pelit.Tests
{
    /// <summary>Muistipeli, the memory game for two players.</summary>
    public class MemoryGameTests
    {
        /// <summary>Chooses the animals and the middle count: eight cards.</summary>
        static GameRun Deal()
        {
            GameRun memory = new GameRun("Muistipeli");
            // The first click picks the card set at the top of the menu and the second picks the
            // count; AClickOrATouchChoosesHowManyCards shows that the same second point gives
            // eight cards.
            memory.Send("click 0 70", "click 0 43");
            return memory;
        }

        /// <summary>
        /// The shown order is kept, so an index into this list names the same card on every Show
        /// within one deal; PlayTurn stores faces by these indices.
        /// </summary>
        static List<Shown> Cards(List<Shown> shown) => shown.Where(o => o.Class == "Kortti").ToList();

        /// <summary>
        /// The last label is read as the player in turn and is compared with "Pelaaja 1" or
        /// "Pelaaja 2".
        /// </summary>
        static string InTurn(List<Shown> shown) => shown.Last(o => o.Class == "Label").Text;

        /// <summary>
        /// Single makes the test fail if the highlight is missing or appears twice; the
        /// null-conditional skips objects with no image.
        /// </summary>
        static (double, double) Highlight(GameRun memory) => memory.Show().Where(o => o.Image?.StartsWith("highlight") == true).Select(o => (o.X, o.Y)).Single();

        /// <summary>
        /// Plays one turn by touch, remembering each face it has seen: player 1 turns a known pair,
        /// or a new card and its known partner; player 2 turns two cards known to differ.
        /// </summary>
        static void PlayTurn(GameRun memory, Dictionary<int, string> known, HashSet<int> found)
        {
            var shown = memory.Show();
            var cards = Cards(shown);
            // Indices of cards not yet found, in card order; this includes cards whose face is
            // already known but that are face down again.
            var hidden = Enumerable.Range(0, cards.Count).Where(k => !found.Contains(k)).ToList();
            // Finds the first other hidden card with the same known face, or null. The card k must
            // already be in known, which is true for every call here.
            int? Partner(int k) => hidden.Where(j => j != k && known.ContainsKey(j) && known[j] == known[k]).Select(j => (int?)j).FirstOrDefault();
            // Finds the first hidden card never turned, skipping except; -1 excludes nothing
            // because indices start at 0. Value throws if no such card is left.
            int? Unknown(int except) => hidden.Where(j => j != except && !known.ContainsKey(j)).Select(j => (int?)j).FirstOrDefault();
            void Turn(int k)
            {
                // Touches the card's screen point with invariant formatting, so decimals keep a
                // point on any culture, then waits 0.6 s for the turn.
                memory.Send(FormattableString.Invariant($"touch {cards[k].ScreenX} {cards[k].ScreenY}"), "wait 0.6");
                // The face is read from a fresh Show, because the list taken before the touch
                // still holds the back image.
                known[k] = Cards(memory.Show())[k].Image;
            }

            int a, b;
            // Player 2 plays a deliberate miss with two known cards of different faces, so the
            // turn passes back. This needs at least two known hidden cards; otherwise player 2
            // plays like player 1.
            if (InTurn(shown) == "Pelaaja 2" && known.Keys.Count(hidden.Contains) >= 2)
            {
                a = hidden.First(known.ContainsKey);
                b = hidden.First(j => known.ContainsKey(j) && known[j] != known[a]);
                Turn(a);
                Turn(b);
            }
            else
            {
                // A known card whose partner is also known, or -1 through FirstOrDefault's default
                // argument. For example, with known {0: x, 3: x}, a is 0 and b becomes 3.
                a = hidden.FirstOrDefault(k => known.ContainsKey(k) && Partner(k) != null, -1);
                // With no known pair, a new card is turned, and the assignment inside the call
                // keeps its index in a.
                if (a < 0) Turn(a = Unknown(-1).Value);
                else Turn(a);
                // Once a's face is seen it may match a card seen earlier. For example, known {1:
                // y} and a new card 2 that shows y gives b = 1. Otherwise the next unseen card is
                // turned.
                b = Partner(a) ?? Unknown(a).Value;
                Turn(b);
            }
            // A pair joins found. A miss waits 2.2 s so both cards are back before the next turn
            // reads the screen.
            if (known[a] == known[b]) found.UnionWith(new[] { a, b });
            else memory.Send("wait 2.2");
        }

        [Fact]
        public void MenuOffersTheCardSetsWithHoverPicturesAndEscapeQuits()
        {
            using GameRun memory = new GameRun("Muistipeli");
            // The first two shown objects are skipped, and the rest are the two card-set pictures.
            Assert.Equal(new[] { "elaimet", "ihmiset" }, memory.Show().Skip(2).Select(o => o.Image));
            memory.Send("move 0 -70");
            // Pointing at the second set swaps in its hover picture, the same name with a trailing
            // underscore.
            Assert.Equal(new[] { "elaimet", "ihmiset_" }, memory.Show().Skip(2).Select(o => o.Image));
            memory.Send("key Escape");
            // Escape on the menu ends the run before another Show can happen.
            Assert.True(memory.EndsBeforeShow());
        }

        [Fact]
        public void AClickOrATouchChoosesHowManyCards()
        {
            using GameRun memory = new GameRun("Muistipeli");
            memory.Send("click 0 70");
            var items = memory.Show().Where(o => o.Class == "GameObject").ToList();
            // The three count choices carry the same text as tag and as image.
            Assert.Equal(new[] { "4", "2", "1" }, items.Select(o => o.Tag));
            Assert.Equal(new[] { "4", "2", "1" }, items.Select(o => o.Image));
            memory.Send("touch 0 43");
            var cards = Cards(memory.Show());
            Assert.Equal(8, cards.Count);
            // Distinct keeps first-seen order, so the rows at Y 95, 5 and -85, 90 apart, come top
            // first; eight cards lie in three rows.
            Assert.Equal(new[] { 95.0, 5, -85 }, cards.Select(c => c.Y).Distinct());
            Assert.All(cards, c => Assert.Equal("taka", c.Image));

            memory.Send("key Escape", "click 0 -70", "click 0 233");
            Assert.Equal(4, Cards(memory.Show()).Count);
            // Space turns the highlighted first card, and its face comes from the chosen set's
            // folder.
            memory.Send("key Space", "wait 0.6");
            Assert.StartsWith("ihmiset/", Cards(memory.Show())[0].Image);
        }

        [Fact]
        public void ArrowsMoveTheHighlightAndWrapSpaceOrATouchTurnsACard()
        {
            using GameRun memory = Deal();
            // The highlight starts on the top-left card.
            Assert.Equal((-65, 95), Highlight(memory));
            memory.Send("key Left");
            // Left from the first column wraps to the right end of the row, X 75.
            Assert.Equal((75, 95), Highlight(memory));
            memory.Send("key Up");
            // Up from the top row lands at Y 5, not on the row at -85.
            Assert.Equal((75, 5), Highlight(memory));
            memory.Send("key Down");
            Assert.Equal((75, 95), Highlight(memory));
            // Right wraps back to X -65. Two Downs reach the bottom row, and the two Rights end
            // where they began, so that row wraps after two steps.
            memory.Send("key Right", "key Down", "key Down", "key Right", "key Right");
            Assert.Equal((-65, -85), Highlight(memory));

            // Space turns the card at (-65, -85); the touch at (14, 14) turns the card at (5, 5)
            // and moves the highlight there.
            memory.Send("key Space", "wait 0.6", "touch 14 14", "wait 0.6");
            var cards = Cards(memory.Show());
            Assert.Equal((5, 5), Highlight(memory));
            // With three cards to a row, index = row * 3 + column: (-65, -85) is 2 * 3 + 0 = 6 and
            // (5, 5) is 1 * 3 + 1 = 4. Only the first eight characters are compared because the
            // face names vary.
            Assert.Equal(new[] { "elaimet/", "elaimet/" }, new[] { cards[6], cards[4] }.Select(c => c.Image.Substring(0, 8)));
            // The six untouched cards still show their backs.
            Assert.Equal(6, cards.Count(c => c.Image == "taka"));
        }

        [Fact]
        public void APairScoresAndKeepsTheTurnAMissTurnsBackAndPassesIt()
        {
            using GameRun memory = Deal();
            var known = new Dictionary<int, string>();
            var found = new HashSet<int>();
            bool paired = false, missed = false;
            while (!(paired && missed))
            {
                // After all eight are found, "ok" deals again. The stored indices then name new
                // cards, so both collections are emptied.
                if (found.Count == 8)
                {
                    memory.Send("ok");
                    known.Clear();
                    found.Clear();
                }
                int before = found.Count;
                string player = InTurn(memory.Show());
                PlayTurn(memory, known, found);
                var shown = memory.Show();
                // Only player 1's turns are checked; player 2's turns are there to hand the turn
                // back.
                if (player == "Pelaaja 1" && found.Count > before)
                {
                    paired = true;
                    // A pair is marked by an ExplosionSystem among the shown objects.
                    Assert.Contains(shown, o => o.Class == "ExplosionSystem");
                    Assert.Equal("Pelaaja 1 pisteet: " + found.Count / 2, shown.First(o => o.Text?.StartsWith("Pelaaja 1 pisteet") == true).Text);
                    Assert.Equal("Pelaaja 1", InTurn(shown));
                }
                else if (player == "Pelaaja 1")
                {
                    missed = true;
                    // After the 2.2 s wait in PlayTurn, every card not found shows its back again.
                    Assert.Equal(8 - found.Count, Cards(shown).Count(c => c.Image == "taka"));
                    Assert.Equal("Pelaaja 2", InTurn(shown));
                    // The highlight picture changes with the player in turn.
                    Assert.Contains(shown, o => o.Image == "highlight2");
                }
            }
        }

        [Fact]
        public void EscapeBeforeAMissTurnsBackLeavesNothingOfThatGameInTheNext()
        {
            using GameRun memory = new GameRun("Muistipeli");
            // The point at -146 picks the count that gives sixteen cards.
            memory.Send("click 0 70", "click 0 -146");
            var cards = Cards(memory.Show());
            // Turns the cards two by two until two differ, then leaves before they turn back.
            for (int k = 0; memory.Printed.Count(line => line == "sound: blim") == k / 2; k += 2)
            {
                // Each pass touches the next two cards in order, 0.3 s apart, which is too short
                // for a miss to turn back.
                foreach (Shown card in cards.Skip(k).Take(2)) memory.Send(FormattableString.Invariant($"touch {card.ScreenX} {card.ScreenY}"), "wait 0.3");
                memory.Show();
            }
            Assert.Equal(16, cards.Count);
            // Escape leaves while the mismatched pair is still face up. The new eight-card game
            // turns one card with Space and then waits longer than the 2.2 s turn-back time.
            memory.Send("key Escape", "click 0 70", "click 0 43", "key Space", "wait 2.5");
            // Only lines printed from here on are checked.
            memory.Printed.Clear();
            var shown = memory.Show();
            // Exactly the card turned by Space is face up; no turn-back left over from the old
            // game acts on the new cards.
            Assert.Equal(7, Cards(shown).Count(c => c.Image == "taka"));
            // The old game's miss did not pass the turn in the new game.
            Assert.Equal("Pelaaja 1", InTurn(shown));
            Assert.DoesNotContain("sound: kolmisointu", memory.Printed);
            memory.Send("touch 14 14", "wait 0.6");
            // A second card can still be turned, leaving six backs.
            Assert.Equal(6, Cards(memory.Show()).Count(c => c.Image == "taka"));
        }

        [Fact]
        public void WhenAllAreFoundTheWindowNamesTheWinnerCountsTheWinAndDealsAgain()
        {
            using GameRun memory = Deal();
            var known = new Dictionary<int, string>();
            var found = new HashSet<int>();
            while (found.Count < 8) PlayTurn(memory, known, found);
            memory.Show();
            // Both window lines are printed: the title, then the winner text with its trailing
            // space.
            Assert.Equal(new[] { "window: Peli päättyi", "window: Pelaaja 1 voitti! " }, memory.Printed.Where(line => line.StartsWith("window: ")));

            // "ok" closes the window and deals eight new face-down cards.
            memory.Send("ok");
            var again = memory.Show();
            Assert.Equal(8, Cards(again).Count(c => c.Image == "taka"));
            // The win is added to player 1's win count while the points start again from zero.
            Assert.Contains(again, o => o.Text == "Pelaaja 1 voitot: 1");
            Assert.Contains(again, o => o.Text == "Pelaaja 1 pisteet: 0");

            memory.Send("key Escape");
            // Escape from the game returns to the set menu.
            Assert.Equal(new[] { "elaimet", "ihmiset" }, memory.Show().Skip(2).Select(o => o.Image));
        }
    }
}
