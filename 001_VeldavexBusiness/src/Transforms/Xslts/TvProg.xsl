<?xml version="1.0" encoding="utf-8"?>
<!-- TV guide page: each row of the guide table becomes day/item. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" />
  <xsl:template match="/">
    <day>
      <xsl:for-each select="//table[@class='tvprog']//tr[td]">
        <item>
          <date><xsl:value-of select="normalize-space(td[@class='date'])" /></date>
          <name><xsl:value-of select="normalize-space(td[@class='name'])" /></name>
          <channel><xsl:value-of select="normalize-space(td[@class='channel'])" /></channel>
          <url><xsl:value-of select="td[@class='name']/a/@href" /></url>
          <highurl><xsl:value-of select="td[@class='high']/a/@href" /></highurl>
        </item>
      </xsl:for-each>
    </day>
  </xsl:template>
</xsl:stylesheet>
