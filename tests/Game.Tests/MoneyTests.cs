/*
 * Checks that a spend within the balance lowers it and stores it under money_fortune, while
 * spending 71 out of 70 fails and changes neither value.
 */
using Xunit;

public class MoneyTests : GameTest
{
    [Fact]
    public void SpendWithinTheBalanceLowersAndStoresItAShortBalanceChangesNothing()
    {
        Money.Shared().addMoney(100, true);

        Assert.True(Money.Shared().spend(30));
        Assert.Equal(70, Money.Shared().getFortune());
        Assert.Equal(70, KeyValueStorage.shared().getInt("money_fortune", 0));

        Assert.False(Money.Shared().spend(71));
        Assert.Equal(70, Money.Shared().getFortune());
        Assert.Equal(70, KeyValueStorage.shared().getInt("money_fortune", 0));
    }
}
